/*
 * Marks a registration as the location kind with its own storage entry type, exposes its response
 * typed as a location response, and limits equality to other location registrations before the
 * shared field comparison runs.
 */
using CollectionExtensions;
using Exchange;
using WellaLio;
using Replies;
using WellaLio.Core.Data;

namespace App.Printing.Storage
{
    internal sealed class LocationRegistration : RegistrationBase
    {
        public override RegistrationType Type => RegistrationType.Location;

        public override EntryType2 MemoryEntryType => EntryType2.b;

        public new LocationResponse Response
        {
            // Throws InvalidCastException if the stored response is some other response type; a
            // null response passes through as null.
            get => (LocationResponse)base.Response;
            set => base.Response = value;
        }

        public bool IsSameAs(LocationRegistration u) => this.IsSameAs(u, false);

        public override bool IsSameAs(StorageEntry u, bool x = false)
        {
            if (ReferenceEquals(this, u))
            {
                return true;
            }

            return u is LocationRegistration && base.IsSameAs(u, x);
        }
    }
}
