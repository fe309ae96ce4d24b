using System.Collections.ObjectModel;
using System.Linq;
using EvlaZo.Pages;
using EvlaZo.Pages.ConncetPages;
using EvlaZo.ViewModel;

namespace EvlaZo.View.PopupView
{
    /// <summary>
    /// The devices offered in the root-connection popup's device box.
    /// </summary>
    public class RootConnectSetViewModel : ViewModelBase
    {
        public ObservableCollection<DevViewModel> DevList { get; } = new ObservableCollection<DevViewModel>();

        private DevViewModel _selectDev;
        public DevViewModel SelectDev
        {
            get => _selectDev;
            set { _selectDev = value; OnPropertyChanged(); }
        }

        public void RefreshDevCombboxData(ConnectPagesManager connectPagesManager)
        {
            DevList.Clear();
            var items = connectPagesManager?.ConnectListPageViewModel?.DevListBoxData;
            if (items != null)
            {
                foreach (var vm in items.Select(x => x.DataContext).OfType<DevViewModel>()) DevList.Add(vm);
            }
            SelectDev = DevList.FirstOrDefault();
        }
    }
}
