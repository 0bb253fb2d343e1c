/*
 * Request entry for receipt registrations. It adds a receipt number, month and year, includes them
 * in Equals, and checks them against the content header after the shared request checks.
 */
using System;

using WellaLio.Core.Data;
using WellaLio.Infrastructure.Storage.Core.Memory.Domain;
using WellaLio.Storage.Indexing.Domain.Entities;
using WellaLio.Storage.Indexing.Domain.Extensions;

namespace WellaLio.Storage.Indexing.Domain
{
    internal sealed class ReceiptRegistrationRequestEntry : RegistrationRequestEntry
    {
        #region Properties

        public override RegistrationType Type => RegistrationType.Receipt;

        public override MemoryEntryType MemoryEntryType => MemoryEntryType.ReceiptRegistrationRequest;

        public uint ReceiptNumber { get; set; }

        public byte ReceiptNumberMonth { get; set; }

        public ushort ReceiptNumberYear { get; set; }

        /// <summary>
        /// The getter casts through object, so a stored response of another subclass throws
        /// InvalidCastException while null passes through.
        /// </summary>
        public new ReceiptRegistrationResponseEntry Response { get => (ReceiptRegistrationResponseEntry)(object)base.Response; set => base.Response = value; }

        #endregion

        #region Methods

        public bool Equals(ReceiptRegistrationRequestEntry other)
        {
            return this.Equals(other, skipIdCheck: false);
        }

        public override bool Equals(RegistrationRequestEntry other, bool skipIdCheck)
        {
            // Adds the three receipt number fields to the shared request comparison; null or
            // another subclass gives false.
            return other is ReceiptRegistrationRequestEntry entry
                && base.Equals(other, skipIdCheck: skipIdCheck)
                && this.ReceiptNumber == entry.ReceiptNumber
                && this.ReceiptNumberMonth == entry.ReceiptNumberMonth
                && this.ReceiptNumberYear == entry.ReceiptNumberYear;
        }
        public override void EnsureContentMatch(IWormMemoryEntryContentHeader contentHeader)
        {
            base.EnsureContentMatch(contentHeader);

            var largestReceiptNumberId = this.GetReceiptNumberId();
            ReceiptNumberId currReceiptNumberId;
            // Because && binds tighter than ||, the header matches in one of two ways. Either it
            // yields a ReceiptNumberId equal to GetReceiptNumberId, or its ReceiptNumber is a
            // non-null ReceiptNumber equal to GetReceiptNumber. The second form is tried only when
            // the first fails.
            var isMatch = contentHeader.TryGetReceiptNumberId(out currReceiptNumberId) && largestReceiptNumberId == currReceiptNumberId
                       || contentHeader.ReceiptNumber is ReceiptNumber currReceiptNumber && currReceiptNumber == this.GetReceiptNumber();

            if (!isMatch)
                throw new InvalidOperationException("ReceiptNumberId mismatch.");
        }

        #endregion
    }
}
