using EvlaZo.Common;
using EvlaZo.ViewModel;
using EvlaZo.ViewModel.Data;

namespace EvlaZo
{
    public partial class App
    {
        /// <summary>
        /// Loads the settings, then builds the connect window; it becomes the main window before
        /// the splash closes, and closes the splash itself when it has loaded.
        /// </summary>
        partial void StartMainWindow()
        {
            GlobalData.Init();
            InitialLoadModel.SynInsllDatumToTempFloder();
            Constants.International = !InitialLoadModel.handleInternationalState();
            ConnectManagerWindow connectManagerWindow = new ConnectManagerWindow();
            MainWindow = connectManagerWindow;
            connectManagerWindow.Show();
        }
    }
}
