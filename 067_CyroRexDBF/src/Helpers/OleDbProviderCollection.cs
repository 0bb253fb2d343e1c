/*
 * Holds enumerated OLE DB provider names and returns the first name, in the given order, that
 * starts with the Jet or ACE provider prefix, or null when no name matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.DBF.Helpers
{
    internal class OleDbProviderCollection : IEnumerable<string>
    {
        public readonly IEnumerable<string> providers;
        public OleDbProviderCollection(IEnumerable<string> providers)
        {
            this.providers = providers ?? throw new ArgumentNullException(nameof(providers));
        }

        public string? GetFirstJetProvider()
        {
            // StartsWith without a comparison argument is culture-sensitive and case-sensitive,
            // and it accepts any version suffix after the prefix.
            return providers.FirstOrDefault(i => i.StartsWith("Microsoft.Jet.OLEDB"));
        }

        public string? GetFirstAceProvider()
        {
            return providers.FirstOrDefault(i => i.StartsWith("Microsoft.ACE.OLEDB"));
        }

        public IEnumerator<string> GetEnumerator()
        {
            return providers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
