/*
 * Captures the connected device's details into a statistics record as soon as the record is built.
 * The constructor stores the window and immediately calls initDatum. initDatum copies vid, pid,
 * model, brand, SDK version and manufacturer from the window's device model, and folds the
 * connection type into 0 (USB and anything unrecognised) or 1 (Wi-Fi, TCP/IP, cast or Ethernet).
 * It then logs the result through toString. When no device is connected nothing is copied, and any
 * exception is logged, leaving the fields it had not yet reached unset.
 */
using System;
using EvlaZo.Connect.Enum;

namespace EvlaZo.Statistics.Model
{
    public class MobileBean : StatisticsBaseBean
    {

        private DevicesMainWindow mainForm = null;

        private String Pid;
        private String Vid;
        private String Model;
        private String Brand;
        private String VendorName;
        private String ProductName;
        private String SdkVersion;
        private String Manufacturer;
        /// <summary>
        /// Defaults to USB (0). The static USB field is initialised before any instance field, so
        /// this reads 0 even though USB is declared further down.
        /// </summary>
        private int ConnectType = USB;

        public String pid { get { return Pid; } set { Pid = value; } }
        public String vid { get { return Vid; } set { Vid = value; } }
        public String model { get { return Model; } set { Model = value; } }
        public String brand { get { return Brand; } set { Brand = value; } }
        public String vendorName { get { return VendorName; } set { VendorName = value; } }
        public String productName { get { return ProductName; } set { ProductName = value; } }
        public String sdkVersion { get { return SdkVersion; } set { SdkVersion = value; } }
        public String manufacturer { get { return Manufacturer; } set { Manufacturer = value; } }

        /**连接类型  0:usb  1:Wifi
         * */
        public int connectType { get { return ConnectType; } set { ConnectType = value; } }

        private static int USB = 0;
        private static int WIFI = 1;

        public MobileBean(DevicesMainWindow mainForm)
        {
            this.mainForm = mainForm;
            initDatum();
        }

        public void initDatum()
        {
            try
            {
                // A null window throws here and lands in the catch below, which uses
                // null-conditional access so the logging itself cannot throw.
                if (mainForm.IsDeviceConnected() && mainForm.DevViewModel != null)
                {
                    EvlaZo.Connect.Model.DevicesModel devInfo = mainForm?.DevViewModel?.DevModel;
                    this.vid = devInfo.DevVid;
                    this.pid = devInfo.DevPid;
                    this.model = devInfo.DevModel;
                    this.brand = devInfo.DevBrand;
                    this.sdkVersion = devInfo.DevSDKVersion;
                    this.manufacturer = devInfo.DevManufacturer;
                    switch (devInfo.DevConnectTypesEnum)
                    {
                        case DevicesConnectTypesEnum.WIFI:
                        case DevicesConnectTypesEnum.WIFI_TCPIP:
                        case DevicesConnectTypesEnum.WIFI_CAST:
                        case DevicesConnectTypesEnum.ETH:
                            this.connectType = WIFI;
                            break;
                        case DevicesConnectTypesEnum.USB:
                        case DevicesConnectTypesEnum.USB_SHARE:
                        // Only this branch fills vendorName and productName, so wireless records
                        // leave both null; for USB the manufacturer doubles as vendorName.
                        default:
                            this.connectType = USB;
                            this.vendorName = devInfo.DevManufacturer;
                            this.productName = devInfo.DevName;
                            break;
                    }
                    Log.SystemInfo(mainForm?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Init mobile data. { " + toString() + " }");
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(mainForm?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "MobileBean --> initDatum. " + e.ToString());
            }

        }

        /// <summary>
        /// Null properties concatenate as empty text, so a Wi-Fi record prints "vendorName=,
        /// productName=" followed by "connectType=1".
        /// </summary>
        public String toString()
        {
            string result = "MobileBean [pid=" + pid + ", vid=" + vid + ", model=" + model + ", brand=" + brand + ", vendorName=" + vendorName + ", productName=" + productName + ", sdkVersion=" + sdkVersion + ", manufacturer=" + manufacturer + ", connectType=" + connectType + "]";
            return result;
        }


    }
}
