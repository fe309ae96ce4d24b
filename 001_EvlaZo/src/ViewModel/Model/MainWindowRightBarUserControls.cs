/*
 * Holds an observable collection of user controls for the main window's right bar, created empty
 * when the object is constructed.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace EvlaZo.ViewModel.Model
{
    public class MainWindowRightBarUserControls
    {
        private ObservableCollection<UserControl> _rightBarUserControlList;

        public MainWindowRightBarUserControls()
        {
            _rightBarUserControlList = new ObservableCollection<UserControl>();
        }
    }
}
