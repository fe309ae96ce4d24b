using EvlaZo.Connect.Model;
using EvlaZo.Pages;
using EvlaZo.Pages.ConncetPages;

namespace EvlaZo.Connect.WifiConnect
{
    /// <summary>
    /// Starts connections to phones found on the network: those that announce themselves over
    /// the LAN listener (Wi-Fi cast, shared screen) and those that came up over ADB TCP/IP. The
    /// device is listed like a USB device, under its serial (or IMEI), with the model it was
    /// announced with, and then connected through its view model, which takes the network path
    /// for the Wi-Fi connection types.
    /// </summary>
    public class WifiConnectManager
    {
        public ConnectManagerWindow ConnectManPtr { get; set; }

        public WifiConnectManager(ConnectManagerWindow connectManagerWindow)
        {
            ConnectManPtr = connectManagerWindow;
        }

        /// <summary>
        /// A device that is already connected is left alone (the view model checks the device
        /// cache); one listed but idle gets the newly announced address and ports.
        /// </summary>
        public void StartConnect(DevicesModel model)
        {
            DevViewModel vModel = ListDevice(model);
            vModel?.StartConnect();
        }

        /// <summary>
        /// The model comes from the devices manager's TCP/IP cache with the ADB serial and the
        /// WIFI_TCPIP connection type already set.
        /// </summary>
        public void StartConnectTCPIP(DevicesModel model)
        {
            DevViewModel vModel = ListDevice(model);
            vModel?.StartConnect();
        }

        private DevViewModel ListDevice(DevicesModel model)
        {
            if (model == null || ConnectManPtr?.ConnectPagesManager == null)
                return null;

            var pagesManager = ConnectManPtr.ConnectPagesManager;
            string deviceID = string.IsNullOrEmpty(model.DevSerial) ? model.DevIMEI : model.DevSerial;
            if (string.IsNullOrEmpty(deviceID))
                return null;

            DevViewModel vModel = pagesManager.GetDevVM(deviceID);
            if (vModel == null)
            {
                pagesManager.AddNewDevView(deviceID, model, ConnectManPtr);
                vModel = pagesManager.GetDevVM(deviceID);
                // 从单设备界面跳转到多设备界面
                if (pagesManager.ConnectListPageViewModel.DevListBoxData.Count == 2)
                {
                    pagesManager.ChangePage(PageTypes.DevList);
                }
            }
            else if (vModel.DevModel == null || !vModel.DevModel.DevIsConnected)
            {
                model.DevSerial = deviceID;
                vModel.DevModel = model;
            }
            return vModel;
        }
    }
}
