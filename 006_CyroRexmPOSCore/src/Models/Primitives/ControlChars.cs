namespace CyroRex.mPOS.Core.Models.Primitives
{
    /// <summary>
    /// Constants that represents commonly used Unicode control characters.
    /// </summary>
    public sealed class ControlChars
    {
        /// <summary>
        /// Carriage return and line feed. Together they form the CR LF line break.
        /// </summary>
        public const char CR = '\r';
        public const char LF = '\n';
    }
}
