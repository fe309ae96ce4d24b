/*
 * Tells whether a remind message came from the web or is local.
 */
using System.Windows;

namespace EvlaZo.View.PopupView.Model
{
    public enum RemindMsgType
    {
        None = 0,
        WebMsg = 1,
        LocalMsg = 2
    }
}
