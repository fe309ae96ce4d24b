/*
 * Lists skin choices, each pinned to an explicit integer value.
 */
namespace EvlaZo.Model
{
    public enum SkinType
    {
        Default = 769212490,
        White = 397264311,
        Dark = 84856162,
        LightGray = 713658133
    }
}
