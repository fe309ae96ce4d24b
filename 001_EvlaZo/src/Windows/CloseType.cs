/*
 * Chooses whether a window is closed or only hidden.
 */
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace EvlaZo.Windows
{
    public enum CloseType
    {
        Close,
        Hide
    }
}
