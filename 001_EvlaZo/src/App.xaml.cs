using System;
using System.Windows;
using System.Windows.Threading;
using EvlaZo.Main.ExceptionTools;

namespace EvlaZo
{
    /// <summary>
    /// App.xaml 的交互逻辑：the program's start.
    /// </summary>
    public partial class App : Application
    {
        private static StartupScreen startupScreen;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Before any window exists, as ExceptionControlFun asks.
            ExceptionControl.ExceptionControlFun();
            startupScreen = new StartupScreen();
            startupScreen.Show();
            MainWindow = startupScreen;
            // Built once the splash has drawn (App.MainWindow.cs).
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => StartMainWindow()));
        }

        partial void StartMainWindow();

        /// <summary>
        /// Closes the splash; the main window calls it once it has loaded.
        /// </summary>
        public static void CloseStartupUI()
        {
            startupScreen?.Close();
            startupScreen = null;
        }
    }
}
