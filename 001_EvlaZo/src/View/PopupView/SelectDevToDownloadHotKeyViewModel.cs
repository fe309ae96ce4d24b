using System.Collections.ObjectModel;
using System.Linq;
using EvlaZo.Pages;
using EvlaZo.Pages.ConncetPages;
using EvlaZo.ViewModel;

namespace EvlaZo.View.PopupView
{
    /// <summary>
    /// Lists the connected devices so the user picks the one the downloaded keys go to.
    /// </summary>
    public class SelectDevToDownloadHotKeyViewModel : ViewModelBase
    {
        public ConnectPagesManager ConnectPagesManager { get; set; }

        public ObservableCollection<DevViewModel> DevList { get; } = new ObservableCollection<DevViewModel>();

        private DevViewModel _selectDev;
        public DevViewModel SelectDev
        {
            get => _selectDev;
            set { _selectDev = value; OnPropertyChanged(); }
        }

        public SelectDevToDownloadHotKeyMsgType MsgType { get; private set; }

        /// <summary>
        /// Refills the list with the connected devices and selects the first one.
        /// </summary>
        public void InitRadio(SelectDevToDownloadHotKeyMsgType type)
        {
            MsgType = type;
            DevList.Clear();
            var items = ConnectPagesManager?.ConnectListPageViewModel?.DevListBoxData;
            if (items != null)
            {
                foreach (var vm in items.Select(x => x.DataContext).OfType<DevViewModel>())
                {
                    if (vm.DevModel != null && vm.DevModel.DevIsConnected && vm.DevMainWnd != null) DevList.Add(vm);
                }
            }
            SelectDev = DevList.FirstOrDefault();
        }

        public DevViewModel GetSelectRadioButtonVM()
        {
            return SelectDev;
        }
    }
}
