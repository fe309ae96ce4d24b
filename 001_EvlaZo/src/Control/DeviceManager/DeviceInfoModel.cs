/*
 * Plain data holder for one device reading: two integer codes, a serial object and two untyped
 * values, with no logic.
 */
namespace EvlaZo.Control.DeviceManager
{
    public class DeviceInfoModel
    {
        public int Module_Mes { get; set; }

        public int Sub_Mes { get; set; }

        public object Serial { get; set; }

        public object Value1 { get; set; }

        public object Value2 { get; set; }

        public DeviceInfoModel()
        { 

        }
    }
}
