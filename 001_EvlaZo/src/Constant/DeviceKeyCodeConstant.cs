/*
 * Holds integer constants for key actions and key codes and has no logic. The three action values
 * are small numbers from 1 to 3, and the key codes sit in the 0xff00 range, so the two groups
 * never share a value.
 */
namespace EvlaZo.Constant
{
    public class DeviceKeyCodeConstant
    {
        public const int MRCP_KEYBOARD_UP = 1;
        public const int MRCP_KEYBOARD_DOWN = 2;
        public const int MRCP_KEYBOARD_PRESS = 3;

        public const int KEYCODE_HOME = 0xff50;
        public const int KEYCODE_BACK = 0xff1b;
        public const int KEYCODE_VOLUME_UP = 0xffc4;
        public const int KEYCODE_VOLUME_DOWN = 0xffc3;
        public const int KEYCODE_MENU = 0xffa0;
        public const int KEYCODE_SLEEP = 0xffa5;
        public const int KEYCODE_WAKEUP = 0xffa3;
        public const int KEYCODE_SYSRQ = 0xffa6;//截图
        public const int KEYCODE_POWER = 0xffc7;
    }
}
