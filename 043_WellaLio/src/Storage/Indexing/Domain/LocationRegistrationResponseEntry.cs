/*
 * Response entry for location registrations. It fixes its registration and memory entry types and
 * types its Request as the location request entry.
 */
using WellaLio.Core.Data;
using WellaLio.Infrastructure.Storage.Core.Memory.Domain;

namespace WellaLio.Storage.Indexing.Domain
{
    internal sealed class LocationRegistrationResponseEntry : RegistrationResponseEntry
    {
        #region Properties

        public override RegistrationType Type => RegistrationType.Location;

        public override MemoryEntryType MemoryEntryType => MemoryEntryType.LocationRegistrationResponse;

        /// <summary>
        /// The getter casts through object, so a stored request of another subclass throws
        /// InvalidCastException while null passes through.
        /// </summary>
        public new LocationRegistrationRequestEntry Request { get => (LocationRegistrationRequestEntry)(object)base.Request; set => base.Request = value; }

        #endregion

        #region Methods

        public bool Equals(LocationRegistrationResponseEntry other)
        {
            return this.Equals(other, skipIdCheck: false);
        }

        public override bool Equals(RegistrationResponseEntry other, bool skipIdCheck)
        {
            // A null or non-location other fails the type test and gives false before the shared
            // response comparison runs.
            return other is LocationRegistrationResponseEntry
                && base.Equals(other, skipIdCheck: skipIdCheck);
        }

        #endregion
    }
}
