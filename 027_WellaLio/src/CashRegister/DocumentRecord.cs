/*
 * Adds a registration type to dated entries. Validation also requires the header's entry type to
 * match this record's, and equality requires both records to have the same registration type
 * before the base comparison runs.
 */
using System;
using CollectionExtensions;
using Exchange;
using Messages;
using WellaLio;
using Storage;
using BlockStorage;
using WellaLio.Core.Data;

namespace CashRegister
{
    internal abstract class DocumentRecord : DatedEntry
    {
        public abstract RegistrationType Type { get; }

        public override void ValidateAgainst(EntryHeader s)
        {
            base.ValidateAgainst(s);
            if (s.EntryType != MemoryEntryType)
            {
                throw new InvalidOperationException(Strings.uq());
            }
        }

        public override bool IsSameAs(StorageEntry s, bool t = false)
        {
            return s is DocumentRecord u && Type == u.Type && base.IsSameAs(s, t);
        }
    }
}
