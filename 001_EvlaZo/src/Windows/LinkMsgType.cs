/*
 * Marks whether a link message holds plain text or a URL.
 */
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Media3D;

namespace EvlaZo.Windows
{
    public enum LinkMsgType
    {
        Str,
        Url
    }
}
