/*
 * Routes queued messages to the main device window. MessageHandler is a receive queue of
 * MessageInfoModel items. DistributeTasks reads MessageHead to pick a source group (device
 * manager, mobile agent, screen client, Wi-Fi connect, display-update tasks or Wi-Fi connect
 * tasks). Each group handler then switches on Message and calls the matching MianWindow method,
 * passing the item's Parameter unchanged. The constructor calls Register and Dispose calls
 * UnRegister, so the handler stays registered from construction until disposal. A head or message
 * with no matching case is dropped without any call or log.
 */
using System;
using EvlaZo.Connect.Enum;
using EvlaZo.Helper;

namespace EvlaZo.Connect
{
    public class MessageHandler : DynamicMessageReceiveQueue<MessageInfoModel>, IDisposable
    {
        /// <summary>
        /// Receives every dispatched call. The constructor sets it, and each dispatch reads it
        /// without a null check, so it must be set before any task is distributed.
        /// </summary>
        public DevicesMainWindow MianWindow { get; set; }

        public MessageHandler(DevicesMainWindow window)
        {
            MianWindow = window;

            // MianWindow is assigned before Register, so the window is in place from the moment
            // registration runs.
            Register();
        }

        /// <summary>
        /// Compares MessageHead with MessageType values cast to int. A head that matches none of
        /// the cases is ignored.
        /// </summary>
        public override void DistributeTasks(MessageInfoModel task)
        {
            switch (task.MessageHead)
            {
                case (int)MessageType.DeviceManager:
                    HandleDeviceManagerMsg(task);
                    break;
                case (int)MessageType.MobileAgent:
                    HandleMobileAgentMsg(task);
                    break;
                case (int)MessageType.ScreenClient:
                    HandleScreenClientMsg(task);
                    break;
                case (int)MessageType.WifiConnect:
                    HandleWifiConnectMsg(task);
                    break;
                case (int)MessageType.UpdateDispTaskHandlerType:
                    HandleUpdateDispTask(task);
                    break;
                case (int)MessageType.WifiConnectTaskHandlerType:
                    // Wi-Fi connect tasks act only on WifiConnectTask_InitDevices, which goes to
                    // the same WC_MsgWifiConnect as the BC_WIFI_COMMAND_CONNECT message. Any other
                    // Message under this head is ignored.
                    if (task.Message == (int)TaskEnum.WifiConnectTask.WifiConnectTask_InitDevices)
                        MianWindow.WC_MsgWifiConnect(task.Parameter);
                    break;
            }
        }

        /// <summary>
        /// Tasks a device card queues when it opens this window: the connection icon, the device
        /// name, then the USB connect.
        /// </summary>
        public void HandleUpdateDispTask(MessageInfoModel task)
        {
            // Each display task maps to the same window method as its device-manager counterpart.
            // Show icon goes to DM_MsgChangeLeftTitle, device name to DM_MsgChangeTab, and init
            // devices to DM_MsgConnectDev.
            switch (task.Message)
            {
                case (int)TaskEnum.UpdateDispTask.UpdateDispTask_ShowDevIcon:
                    MianWindow.DM_MsgChangeLeftTitle(task.Parameter);
                    break;
                case (int)TaskEnum.UpdateDispTask.UpdateDispTask_UpdateDeviceName:
                    MianWindow.DM_MsgChangeTab(task.Parameter);
                    break;
                case (int)TaskEnum.UpdateDispTask.UpdateDispTask_InitDevices:
                    MianWindow.DM_MsgConnectDev(task.Parameter);
                    break;
            }
        }

        public void HandleDeviceManagerMsg(MessageInfoModel task)
        {
            // Forwards each device-manager message one-to-one to a DM_ method of the window.
            // Parameter is passed on as received, with no casting or checking here.
            switch (task.Message)
            {
                case ((int)DeviceManagerMessageType.BC_CHANGE_TITLE):
                    MianWindow.DM_MsgChangeLeftTitle(task.Parameter);
                    break;
                case ((int)DeviceManagerMessageType.BC_CHANGE_TAB):
                    MianWindow.DM_MsgChangeTab(task.Parameter);
                    break;
                case ((int)DeviceManagerMessageType.BC_CONNECT):
                    MianWindow.DM_MsgConnectDev(task.Parameter);
                    break;
                case ((int)DeviceManagerMessageType.BC_STATUS):
                    MianWindow.DM_MsgConnectStatus(task.Parameter);
                    break;
                case ((int)DeviceManagerMessageType.BC_HELP):
                    MianWindow.DM_MsgShowWebHelp(task.Parameter);
                    break;
                case ((int)DeviceManagerMessageType.BC_DROP):
                    MianWindow.DM_MsgDisConnect(task.Parameter);
                    break;
                case ((int)DeviceManagerMessageType.BC_NEW):
                    MianWindow.DM_MsgNewDevice(task.Parameter);
                    break;
                case ((int)DeviceManagerMessageType.BC_CANCEL):
                    MianWindow.DM_MsgCancelConnect(task.Parameter);
                    break;
                case ((int)DeviceManagerMessageType.BC_UPDATE_G_TIME):
                    MianWindow.DM_MsgRefreshGTime(task.Parameter);
                    break;
                case ((int)DeviceManagerMessageType.BC_REMOVE_WND):
                    MianWindow.DM_MsgRemoveWnd(task.Parameter);
                    break;
            }
        }

        public void HandleMobileAgentMsg(MessageInfoModel task)
        {
            // Sends mobile-agent messages to the window's MA_ methods. A message value not listed
            // falls through the switch with no effect.
            switch (task.Message)
            {
                case (int)MobileAgentMessageType.UPDATE_TOP_APP:
                    MianWindow.MA_MsgAppChanged(task.Parameter);
                    break;
                case (int)MobileAgentMessageType.BC_MOBILE_RESOLUTION:
                    MianWindow.MA_MsgGetRelusotion(task.Parameter);
                    break;
                case (int)MobileAgentMessageType.BC_REFRESH_MOBILE_MOUSE_STATUS:
                    MianWindow.MA_MsgGetMobileMouseStatus(task.Parameter);
                    break;
                case (int)MobileAgentMessageType.BC_REFRESH_MOBILE_NAME:
                    MianWindow.MA_MsgGetDeviceName(task.Parameter);
                    break;
                case (int)MobileAgentMessageType.USR_PROJECTION_NOT_VIP:
                    MianWindow.MA_MsgProjectionNonVip(task.Parameter);
                    break;
                case (int)MobileAgentMessageType.BC_THB_STATUS:
                    MianWindow.MA_MsgTHBStatus(task.Parameter);
                    break;
                case (int)MobileAgentMessageType.BC_THC_STATUS:
                    MianWindow.MA_MsgTHCStatus(task.Parameter);
                    break;
                case (int)MobileAgentMessageType.BC_REFRESH_WIFI:
                    MianWindow.MA_MsgRereshWifiStatus(task.Parameter);
                    break;
                case (int)MobileAgentMessageType.USR_TRANSSOUND_FAIL:
                    MianWindow.MA_MsgTransSoundFail(task.Parameter);
                    break;
                case (int)MobileAgentMessageType.USR_TRANSSOUND_PERMISSIONS:
                    MianWindow.MA_MsgTransSoundPermisson(task.Parameter);
                    break;
                case (int)MobileAgentMessageType.USR_PROJECTION_PERMISSIONS:
                    MianWindow.MA_MsgProjectionPermisson(task.Parameter);
                    break;
                case (int)MobileAgentMessageType.USR_TRANSSOUND_LOCK_APP:
                    MianWindow.MA_MsgTransSoundLockApp(task.Parameter);
                    break;
                case (int)MobileAgentMessageType.UPDATE_AUDIO_LEVEL:                    
                    MianWindow.MA_MsgChangeScreenRGB(task.Parameter);
                    break;
                case (int)MobileAgentMessageType.BC_MOBILE_HDMI_MODE:
                    MianWindow.MA_MsgHdmiMode(task.Parameter);
                    break;
                case (int)MobileAgentMessageType.USR_AUDIO_PROJECTION_FLOAT_WIN_FAIL:
                    MianWindow.MA_MsgFloatPermisson(task.Parameter);
                    break;
                case (int)MobileAgentMessageType.USR_AUDIO_PROJECTION_REQ_FLOAT_WIN_FAIL:
                    MianWindow.MA_MsgReqFloatPermisson(task.Parameter);
                    break;
                case (int)MobileAgentMessageType.UQU_CONNECT_ERROR:
                    MianWindow.MA_MsgConnectError(task.Parameter);
                    break;
                case (int)MobileAgentMessageType.BC_VERSION_ERR:
                    MianWindow.MA_MsgApkVersionError(task.Parameter);
                    break;

            }
        }

        public void HandleScreenClientMsg(MessageInfoModel task)
        {
            // Sends screen-client messages to the SC_ methods, including the audio start and stop
            // pair.
            switch (task.Message)
            {
                case (int)ScreenClientMessageType.BC_RESOLUTION_CHANGE:
                    MianWindow.SC_MsgResolutionChanged(task.Parameter);
                    break;
                case (int)ScreenClientMessageType.BC_ANGLE_CHANGED:
                    MianWindow.SC_MsgAngleChanged(task.Parameter);
                    break;
                case (int)ScreenClientMessageType.BC_RESTART_DECODER:
                    MianWindow.SC_MsgRestartDecoder(task.Parameter);
                    break;
                case (int)ScreenClientMessageType.USQ_CONNECT_SUCCESS:
                    MianWindow.SC_MsgDeviceConnectSuccess(task.Parameter);
                    break;
                case (int)ScreenClientMessageType.BC_CONFRIM_CONNECT:
                    MianWindow.SC_MsgConfrimConnect(task.Parameter);
                    break;
                case (int)ScreenClientMessageType.BC_RENDER_MODE_CHANGED:
                    MianWindow.SC_MsgRenderModeChanged(task.Parameter);
                    break;
                case (int)ScreenClientMessageType.BC_START_SOUND:
                    MianWindow.SC_MsgAudioStart(task.Parameter);
                    break;
                case (int)ScreenClientMessageType.BC_STOP_SOUND:
                    MianWindow.SC_MsgAudioStop(task.Parameter);
                    break;
            }
        }

        public void HandleWifiConnectMsg(MessageInfoModel task)
        {
            // Handles only the connect and disconnect commands for the Wi-Fi source; other values
            // are ignored.
            switch (task.Message)
            {
                case (int)WifiConnectMessageType.BC_WIFI_COMMAND_CONNECT:
                    MianWindow.WC_MsgWifiConnect(task.Parameter);
                    break;
                case (int)WifiConnectMessageType.BC_WIFI_COMMAND_DISCONNECT:
                    MianWindow.WC_MsgWifiDisConnect(task.Parameter);
                    break;
            }
        }

        /// <summary>
        /// Returns true unconditionally, so this handler never reports a false status to whatever
        /// calls CheckStatus.
        /// </summary>
        public override bool CheckStatus()
        {
            return true;
        }

        /// <summary>
        /// Calls UnRegister to balance the Register call in the constructor. Each further call to
        /// Dispose calls UnRegister again.
        /// </summary>
        public void Dispose()
        {
            UnRegister();
        }
    }

    /// <summary>
    /// One queued message: a source head, a message id within that source, and an untyped payload
    /// handed through to the window.
    /// </summary>
    public class MessageInfoModel : IParameterizable
    {
        public int MessageHead { get; set; }

        public int Message { get; set; }

        public object Parameter { get; set; }

        public MessageInfoModel(int msgHead, int msg, object par)
        {
            this.MessageHead = msgHead;
            this.Message = msg;
            this.Parameter = par;
        }

        /// <summary>
        /// Leaves both ids at 0 and Parameter null, so an instance can be created empty and filled
        /// later through Update.
        /// </summary>
        public MessageInfoModel()
        {

        }

        /// <summary>
        /// Expects at least three values, e.g. Update(2, 5, payload) sets head 2, message 5 and
        /// Parameter payload. The first two must be boxed ints, because (int) on an object unboxes
        /// it and throws InvalidCastException for a boxed long or string, or NullReferenceException
        /// for null. Fewer than three values throws IndexOutOfRangeException.
        /// </summary>
        public void Update(params object[] parameters)
        {
            this.MessageHead = (int)parameters[0];
            this.Message = (int)parameters[1];
            this.Parameter = parameters[2];
        }
    }
}
