namespace CyroRex.Configuration.Binding
{
    /// <summary>
    /// Escapes a separator inside a list item with a backslash, e.g. "a,b" becomes "a\,b" for ',',
    /// so that the list can be split on the unescaped separators.
    /// </summary>
    internal static class StringExtensions
    {
        public static string Escape(this string self, char separator)
            => self.Replace(separator.ToString(), "\\" + separator);

        public static string Unescape(this string self, char separator)
            => self.Replace("\\" + separator, separator.ToString());
    }
}
