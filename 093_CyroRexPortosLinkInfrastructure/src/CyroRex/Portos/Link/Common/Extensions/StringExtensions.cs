namespace CyroRex.Portos.Link.Common.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Drops the apostrophes, which the exported text files use as value delimiters; null stays
        /// null.
        /// </summary>
        public static string RemoveApostrophes(this string self) => self?.Replace("'", string.Empty);

        /// <summary>
        /// The last <paramref name="count"/> characters, or the whole string when it is shorter;
        /// null stays null.
        /// </summary>
        public static string LastNChars(this string self, int count) =>
            self is null || self.Length <= count ? self : self.Substring(self.Length - count);
    }
}
