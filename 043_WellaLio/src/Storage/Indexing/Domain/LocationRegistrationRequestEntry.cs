/*
 * Request entry for location registrations. It fixes its registration and memory entry types and
 * types its Response as the location response entry.
 */
using WellaLio.Core.Data;
using WellaLio.Infrastructure.Storage.Core.Memory.Domain;

namespace WellaLio.Storage.Indexing.Domain
{
    internal sealed class LocationRegistrationRequestEntry : RegistrationRequestEntry
    {
        #region Properties

        public override RegistrationType Type => RegistrationType.Location;

        public override MemoryEntryType MemoryEntryType => MemoryEntryType.LocationRegistrationRequest;

        /// <summary>
        /// The getter casts through object, so a stored response of another subclass throws
        /// InvalidCastException while null passes through.
        /// </summary>
        public new LocationRegistrationResponseEntry Response { get => (LocationRegistrationResponseEntry)(object)base.Response; set => base.Response = value; }

        #endregion

        #region Methods

        public bool Equals(LocationRegistrationRequestEntry other)
        {
            return this.Equals(other, skipIdCheck: false);
        }

        public override bool Equals(RegistrationRequestEntry other, bool skipIdCheck)
        {
            // A null or non-location other fails the type test and gives false before the shared
            // request comparison runs.
            return other is LocationRegistrationRequestEntry
                && base.Equals(other, skipIdCheck: skipIdCheck);
        }

        #endregion
    }
}
