/*
 * Lists button styles; values 0 to 5 match the PublicComponents ButtonType, and 6 to 9 add
 * path-icon variants.
 */
using System.Net.NetworkInformation;
using EvlaZo.Helper;

namespace EvlaZo.ViewModel.Public
{
    public enum ButtonType
    {
        Normal = 0,
        Icon = 1,
        Text = 2,
        IconText = 3,
        ImageRe = 4,
        IconBackground = 5,

        PathIcon = 6,
        PathIconText = 7,
        PathIconNoHand = 8,
        PathIconTextUnderLine = 9
    }
}
