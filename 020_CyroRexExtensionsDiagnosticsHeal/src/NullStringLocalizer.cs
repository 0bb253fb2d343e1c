/*
 * Localizer that translates nothing: each lookup returns the key itself, marked as not found, and
 * it lists no strings.
 */
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Extensions.Diagnostics.HealthChecks
{
    public sealed class NullStringLocalizer : IStringLocalizer
    {
        public static readonly NullStringLocalizer Instance = new NullStringLocalizer();

        public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures) => Enumerable.Empty<LocalizedString>();

        public LocalizedString this[string name] => new LocalizedString(name, name, resourceNotFound: true);

        /// <summary>
        /// The format arguments are ignored; the name is returned unformatted.
        /// </summary>
        public LocalizedString this[string name, params object[] arguments] => new LocalizedString(name, name, resourceNotFound: true);
    }
}
