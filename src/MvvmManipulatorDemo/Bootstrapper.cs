/*
 * Starts the Caliburn.Micro application with ShellViewModel as its root view model.
 */
using Caliburn.Micro;
using System.Windows;
using MvvmManipulatorDemo.ViewModels;

namespace MvvmManipulatorDemo
{
    public class Bootstrapper : Bootstrapper<ShellViewModel>
    {
        public Bootstrapper()
        {
        }
    }
}
