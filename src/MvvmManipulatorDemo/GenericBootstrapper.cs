/*
 * Caliburn.Micro 2.0.2 has only BootstrapperBase: this starts the framework and opens the view of
 * TRootModel as the main window.
 */
using System.Windows;
using Caliburn.Micro;

namespace MvvmManipulatorDemo
{
    public class Bootstrapper<TRootModel> : BootstrapperBase
    {
        public Bootstrapper()
        {
            Initialize();
        }

        protected override void OnStartup(object sender, StartupEventArgs e)
        {
            DisplayRootViewFor<TRootModel>();
        }
    }
}
