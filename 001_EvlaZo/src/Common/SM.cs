/*
 * Holds a system metrics index, CXPADDEDBORDER, as its Win32 number.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Forms;

namespace EvlaZo.Common
{
    public enum SM
    {
        CXPADDEDBORDER = 92
    }

}
