/*
 * Plain data holder for a serial string with progress, error code and status text.
 */
namespace EvlaZo.Connect
{
    public class ConnectModel
    {
        public string Serial { get; set; }

        public int Progress { get; set; }

        public int ErrCode { get; set; }

        public string Status { get; set; }
    }
}
