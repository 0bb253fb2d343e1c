/*
 * Response entry for receipt registrations. It fixes its registration and memory entry types and
 * types its Request as the receipt request entry.
 */
using WellaLio.Core.Data;
using WellaLio.Infrastructure.Storage.Core.Memory.Domain;

namespace WellaLio.Storage.Indexing.Domain
{
    internal sealed class ReceiptRegistrationResponseEntry : RegistrationResponseEntry
    {
        #region Properties

        public override RegistrationType Type => RegistrationType.Receipt;

        public override MemoryEntryType MemoryEntryType => MemoryEntryType.ReceiptRegistrationResponse;

        /// <summary>
        /// The getter casts through object, so a stored request of another subclass throws
        /// InvalidCastException while null passes through.
        /// </summary>
        public new ReceiptRegistrationRequestEntry Request { get => (ReceiptRegistrationRequestEntry)(object)base.Request; set => base.Request = value; }

        #endregion

        #region Methods

        public bool Equals(ReceiptRegistrationResponseEntry other)
        {
            return this.Equals(other, skipIdCheck: false);
        }

        public override bool Equals(RegistrationResponseEntry other, bool skipIdCheck)
        {
            // A null or non-receipt other fails the type test and gives false before the shared
            // response comparison runs.
            return other is ReceiptRegistrationResponseEntry
                && base.Equals(other, skipIdCheck: skipIdCheck);
        }

        #endregion
    }
}
