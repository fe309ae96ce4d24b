namespace EvlaZo.Bean
{
    /// <summary>
    /// Constants that the popups put into the connect queue.
    /// </summary>
    public static class ConstantBean
    {
        /// <summary>
        /// The Message of a ConnectMsgQueueTypes.WHEN_CONNECTING task, as ConnectMsgQueue's
        /// WhenConnecting tells them apart.
        /// </summary>
        public enum WHEN_CONNECTION_TYPE
        {
            /// <summary>Disconnect this device and connect again.</summary>
            WHEN_CONNECED_RE = 1,
            /// <summary>Close the device window.</summary>
            WHEN_CONNECED_CANCEL = 2,
            /// <summary>Connect again after switching to the compatible mode.</summary>
            UNHANDEL_NATIVE_CHECK = 3
        }
    }
}
