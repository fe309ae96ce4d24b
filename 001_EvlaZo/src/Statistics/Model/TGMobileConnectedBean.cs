/*
 * Device record filled entirely by the base constructor, sent through sendMobileConnected.
 */
namespace EvlaZo.Statistics.Model
{
    public class TGMobileConnectedBean : MobileBean
    {

        public TGMobileConnectedBean(DevicesMainWindow mainForm) : base(mainForm) 
        {

        }

    }
}
