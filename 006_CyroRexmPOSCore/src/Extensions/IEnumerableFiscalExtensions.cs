/*
 * Looks up a fiscal by exact name in a sequence; the OrDefault form returns null when nothing
 * matches, and the other form throws ArgumentException with a formatted not-found message instead.
 */
namespace CyroRex.mPOS.Core.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CyroRex.Common.Extensions;
    using CyroRex.mPOS.Core.Models;
    using CyroRex.mPOS.Core.Resources;

    public static class IEnumerableFiscalExtensions
    {
        public static Fiscal GetByName(this IEnumerable<Fiscal> self, string fiscalName)
        {
            var result = self.GetByNameOrDefault(fiscalName);
                
            if (result == null)
            {
                throw new ArgumentException(Messages.FiscalNotFoundFormat.FormatWith(fiscalName));
            }

            return result;
        }

        public static Fiscal GetByNameOrDefault(this IEnumerable<Fiscal> self, string fiscalName)
        {
            // The first match wins if names repeat, and the comparison is ordinal and
            // case-sensitive.
            return self.FirstOrDefault(f => f.Name == fiscalName);
        }
    }
}
