/*
 * Processor name constants, plus the ordinal comparer that Processor checks use.
 */
using System;

namespace CyroRex.Portos.Core.Models
{
    public static class CustomerCardProcessorNames
    {
        public const string General = "G";

        public const string Physical = "P";

        public static StringComparer GetComparer()
        {
            return StringComparer.Ordinal;
        }
    }
}
