using EvlaZo.Connect.Enum;
using EvlaZo.Helper;

namespace EvlaZo.Connect.Model
{
    /// <summary>
    /// An item of ConnectMsgQueue: the connection stage, the task within that stage, and its
    /// payload (a DevicesMainWindow for the reconnect and close tasks). Filled from
    /// EnqueueTask(stage, message, parm).
    /// </summary>
    public class ConnectMsgQueueModel : IParameterizable
    {
        public ConnectMsgQueueTypes MessageType { get; set; }

        public int Message { get; set; }

        public object Parm { get; set; }

        public ConnectMsgQueueModel(ConnectMsgQueueTypes messageType, int message, object parm)
        {
            Update(messageType, message, parm);
        }

        public void Update(params object[] parameters)
        {
            MessageType = (ConnectMsgQueueTypes)parameters[0];
            Message = (int)parameters[1];
            Parm = parameters[2];
        }
    }
}
