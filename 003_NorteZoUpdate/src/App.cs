/*
 * Starts the WPF application from its own folder and registers OnInstanceInvoked with
 * ApplicationActivator.LaunchOrReturn as a callback taking string arguments, which brings the main
 * window forward.
 */
using System;
using System.Windows;

namespace NorteZoUpdate
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // Relative paths then resolve against the executable's folder, whatever folder the
            // process was started from.
            System.IO.Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            ApplicationActivator.LaunchOrReturn(OnInstanceInvoked);

            base.OnStartup(e);
        }

        public void OnInstanceInvoked(string[] args)
        {
            // Dispatcher.Invoke runs the window changes on the UI thread; the args are not used.
            Dispatcher.Invoke(new Action(() =>
            {
                if (Application.Current.MainWindow.WindowState == WindowState.Minimized)
                {
                    Application.Current.MainWindow.SetCurrentValue(Window.WindowStateProperty, WindowState.Normal);
                }

                Application.Current.MainWindow.Show();
                Application.Current.MainWindow.Activate();
            }));
        }
    }
}
