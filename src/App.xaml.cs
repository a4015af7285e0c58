/*
 * Sets MainWindow.xaml as the startup window, then runs the base class startup.
 */
using System;
using System.Windows;

namespace ScanX
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            StartupUri = new Uri("MainWindow.xaml", UriKind.Relative);
            base.OnStartup(e);
        }
    }
}
