using System.Linq;

namespace CyroRex.Portos.Core.Helpers
{
    public static class StringHelper
    {
        /// <summary>
        /// The first of the values that is neither null nor white space, or null when there is none.
        /// </summary>
        public static string FirstNotNullNorWhiteSpace(params string[] values)
        {
            return values?.FirstOrDefault(v => !string.IsNullOrWhiteSpace(v));
        }
    }
}
