using System.Text;

namespace CyroRex.mPOS.Data.MongoDB.Helpers
{
    /// <summary>
    /// Builds regexes combining several keywords.
    /// </summary>
    internal static class RegexHelper
    {
        /// <summary>
        /// Creates a regex string that tries to match all provided words / keywords.
        /// </summary>
        public static string CreateMatchAllPattern(string[] keywords)
        {
            var sb = new StringBuilder("");
            foreach (var keyword in keywords)
            {
                // Each keyword is a lookahead bounded by word breaks, e.g. "red","car" gives
                // "(?=.*\bred\b)(?=.*\bcar\b).+".
                sb.Append("(?=.*\\b");
                sb.Append(keyword);
                sb.Append("\\b)");
            }
            // The lookaheads consume nothing, so ".+" makes the match take a non-empty value.
            sb.Append(".+");
            return sb.ToString();
        }
    }
}
