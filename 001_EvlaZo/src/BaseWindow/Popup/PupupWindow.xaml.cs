/*
 * Names the visual styles a popup window can take, from information to severe.
 */
using System.Windows;

namespace EvlaZo.BaseWindow.Popup
{
    public enum PopupWindowStyle
    {
        Info,
        Susscus,
        Warning,
        Error,
        Ask,
        Severe
    }
}
