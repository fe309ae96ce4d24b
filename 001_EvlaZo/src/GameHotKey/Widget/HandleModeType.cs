/*
 * How a key widget is operated: long press, click, HORO or slide, or none.
 */
using System.Windows;
using System.Windows.Media.Animation;
using System.Timers;
using EvlaZo.GameHotKey.Smartkeys;


namespace EvlaZo.GameHotKey.Widget
{
    public enum HandleModeType
    {
        NONE,
        LONG_PRESS,
        CLICK,
        HORO,
        SLIDE
    }
}
