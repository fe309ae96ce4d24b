namespace EvlaZo.Common
{
    /// <summary>
    /// The product ids the app center and the update tool know this program by.
    /// </summary>
    public enum AppCenterProductType
    {
        EvlaZo3x = 3
    }
}
