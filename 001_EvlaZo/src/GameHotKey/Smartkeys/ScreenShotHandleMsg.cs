/*
 * Status messages from the screen capture link: connection, resolution change, match stop, and the
 * two no-device states.
 */
using System.Timers;
using System.Windows;

namespace EvlaZo.GameHotKey.Smartkeys
{
    public enum ScreenShotHandleMsg
    {
        SCREEN_CONNECTION_SUCCESS,      //链接成功
        SCREEN_RESOLUTION_CHANGED,      //分辨率修改
        SCREEN_SEEK_IMAGE_STOP,         //停止匹配
        SCREEN_NO_DEVICE,               //没有设备连接
        SCREEN_DISCONNECTED,            //设备没有连接
    }
}
