using System.Windows;

namespace MvvmManipulatorDemo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        Bootstrapper bootstrapper;
        public App()
        {
            bootstrapper = new Bootstrapper();
        }
    }
}
