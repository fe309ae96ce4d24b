namespace EvlaZo.Connect.Enum
{
    /// <summary>
    /// Tasks a device card queues on its window's MessageHandler, under
    /// MessageType.UpdateDispTaskHandlerType and MessageType.WifiConnectTaskHandlerType.
    /// </summary>
    public static class TaskEnum
    {
        public enum UpdateDispTask
        {
            UpdateDispTask_ShowDevIcon = 1,
            UpdateDispTask_UpdateDeviceName = 2,
            UpdateDispTask_InitDevices = 3
        }

        public enum WifiConnectTask
        {
            WifiConnectTask_InitDevices = 1
        }
    }
}
