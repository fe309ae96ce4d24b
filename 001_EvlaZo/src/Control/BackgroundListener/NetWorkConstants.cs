/*
 * Defines protocol constants: a 12-byte header length, a magic number, version and reserved
 * values, and two message-type codes for requesting and returning IP info.
 */
namespace EvlaZo.Control.BackgroundListener
{
    public class NetWorkConstants
    {
        public const int HEADER_LENGTH = 12;
        
        // 版本
        public const int SYS_MAGIC = 0x52434D53;
        public const short SYS_VERSION = 0x0001;
        public const short SYS_RESERVED = 0x0000;
        
        // 请求手机IP
        public const int REQ_MOBILE_IP_INFO = 1;
        // 返回手机IP
        public const int REC_MOBILE_IP_INFO = 2;
    }
}
