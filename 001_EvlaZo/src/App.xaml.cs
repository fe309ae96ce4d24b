using System;
using System.Windows;
using System.Windows.Threading;
using EvlaZo.Common;
using EvlaZo.Main.ExceptionTools;
using EvlaZo.ViewModel;
using EvlaZo.ViewModel.Data;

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
            // Built once the splash has drawn.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(StartMainWindow));
        }

        /// <summary>
        /// Loads the settings, then builds the connect window; it becomes the main window before
        /// the splash closes, and closes the splash itself when it has loaded.
        /// </summary>
        private void StartMainWindow()
        {
            GlobalData.Init();
            InitialLoadModel.SynInsllDatumToTempFloder();
            Constants.International = !InitialLoadModel.handleInternationalState();
            ConnectManagerWindow connectManagerWindow = new ConnectManagerWindow();
            MainWindow = connectManagerWindow;
            connectManagerWindow.Show();
        }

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
