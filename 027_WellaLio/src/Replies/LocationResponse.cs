/*
 * Marks a response as the location kind. It has the same registration type as LocationRegistration
 * but a different storage entry type. Equality is limited to other location responses, checked
 * before the base comparison.
 */
using App.Printing.Storage;
using CollectionExtensions;
using Exchange;
using WellaLio;
using WellaLio.Core.Data;

namespace Replies
{
    internal sealed class LocationResponse : ResponseBase
    {
        public override RegistrationType Type => RegistrationType.Location;

        public override EntryType2 MemoryEntryType => EntryType2.C;

        public new LocationRegistration Request
        {
            get => (LocationRegistration)base.Request;
            set => base.Request = value;
        }

        public bool IsSameAs(LocationResponse s) => this.IsResponseEqual(s, false);

        public override bool IsSameAs(StorageEntry s, bool t = false)
        {
            if (ReferenceEquals(this, s))
            {
                return true;
            }

            return s is LocationResponse && base.IsSameAs(s, t);
        }
    }
}
