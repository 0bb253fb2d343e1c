namespace CyroRex.NData.Extensions
{
    /// <summary>
    /// String helpers of NData, handing on to CyroRex.Common.
    /// </summary>
    internal static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string self) => CyroRex.Common.Extensions.StringExtensions.IsNullOrEmpty(self);
    }
}
