/*
 * Device record for a failed connection. The base constructor first fills the device details from
 * the window. This constructor then adds the error code and message and takes computer information
 * from StatisticsConstant.getComputerInfo.
 */
using System;

namespace EvlaZo.Statistics.Model
{
    public class TGMobileConnectedFailedBean : MobileBean
    {
        private String ErrorCode;
        private String ErrorMsg;
        private String SystemInfo;
        public TGMobileConnectedFailedBean(String errorCode, String errorMsg, DevicesMainWindow mainForm) : base(mainForm)
        {
            this.errorCode = (errorCode);
            this.errorMsg = (errorMsg);
            this.systemInfo = StatisticsConstant.getComputerInfo();
        }

        public String errorCode { get { return ErrorCode; } set { ErrorCode = value; } }
        public String errorMsg { get { return ErrorMsg; } set { ErrorMsg = value; } }
        public String systemInfo { get { return SystemInfo; } set { SystemInfo = value; } }
    }
}
