/*
 * Looks up a Fiscal by name in any sequence, either returning null or throwing ArgumentException
 * with a formatted message when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;
using static CyroRex.Common.Extensions.StringExtensions;

namespace CyroRex.Portos.Core.Extensions
{
    public static class IEnumerableFiscalExtensions
    {
        public static Fiscal GetByName(this IEnumerable<Fiscal> self, string fiscalName)
        {
            var fiscal = self.GetByNameOrDefault(fiscalName);
            if (fiscal is null)
                throw new ArgumentException(Messages.FiscalNotFoundFormat.FormatWith(fiscalName));

            return fiscal;
        }


        /// <summary>
        /// Uses string equality, so matching is ordinal and case-sensitive; when names repeat, the
        /// first match in sequence order is returned.
        /// </summary>
        public static Fiscal GetByNameOrDefault(this IEnumerable<Fiscal> self, string fiscalName) =>
            self.FirstOrDefault(f => f.Name == fiscalName);
    }
}
