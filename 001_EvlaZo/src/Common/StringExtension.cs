namespace EvlaZo.Common
{
    /// <summary>
    /// String checks written as calls on the value itself.
    /// </summary>
    public static class StringExtension
    {
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
