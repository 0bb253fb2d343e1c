/*
 * Base for registration request entries. It carries the cash register code, identifiers, sending
 * count and optional response, checks each against the content header, and compares them in a
 * virtual Equals that the receipt and location subclasses extend.
 */
using System;

using WellaLio.Core.Data;
using WellaLio.Infrastructure.Storage.Core.Memory.Domain;
using WellaLio.Storage.Indexing.Domain.Extensions;

namespace WellaLio.Storage.Indexing.Domain
{
    internal abstract class RegistrationRequestEntry : RegistrationEntry
    {
        #region Constructors

        protected RegistrationRequestEntry()
        {

        }

        #endregion

        #region Properties

        public string CashRegisterCode { get; set; }

        public string UUID { get; set; }

        public string InternalId { get; set; }

        public string ExternalId { get; set; }

        public string OriginUUID { get; set; }

        public uint SendingCount { get; set; }

        /// <summary>
        /// Optional. RegistrationEntryExchange falls back to it when no response is passed and
        /// rejects a different instance.
        /// </summary>
        public RegistrationResponseEntry Response { get; set; }

        #endregion

        #region Methods

        public override void EnsureContentMatch(IWormMemoryEntryContentHeader contentHeader)
        {
            // The base chain checks null, entry type and create date first. The fields below are
            // then compared one by one, and the first mismatch throws.
            base.EnsureContentMatch(contentHeader);

            // A null header code skips this check, as in CashRegisterEntry.
            if (contentHeader.CashRegisterCode != null && contentHeader.CashRegisterCode != this.CashRegisterCode)
                throw new InvalidOperationException("ORP Code mismatch.");

            // Header values are compared with what the Get extensions return for this entry, not
            // with the raw properties.
            var largestUUID = contentHeader.UUID;
            var uuid = this.GetUUID();
            if (largestUUID != uuid)
                throw new InvalidOperationException("UUID mismatch.");

            var largestInternalId = contentHeader.InternalId;
            var internalId = this.GetInternalId();
            if (largestInternalId != internalId)
                throw new InvalidOperationException("InternalId mismatch.");

            var externalId = contentHeader.ExternalId;
            if (externalId != this.GetExternalId())
                throw new InvalidOperationException("ExternalId mismatch.");

            var largestOriginUUID = contentHeader.OriginUUID;
            var originUUID = this.GetOriginUUID();
            if (largestOriginUUID != originUUID)
                throw new InvalidOperationException("UUID mismatch.");

            var largestSendingCount = contentHeader.SendingCount;
            var sendingCount = this.GetSendingCount();
            if (largestSendingCount != sendingCount)
                throw new InvalidOperationException("SendingCount mismatch.");
        }

        /// <summary>
        /// Same instance gives true, and null gives false. CashRegisterCode and ExternalId compare
        /// case-sensitively, while InternalId, UUID and OriginUUID ignore case, so entries
        /// differing only in UUID letter case are equal. Response is not compared.
        /// </summary>
        public virtual bool Equals(RegistrationRequestEntry other, bool skipIdCheck)
        {
            if (object.ReferenceEquals(this, other))
                return true;

            return other != null
                && (skipIdCheck || this.Id == other.Id)
                && this.Address == other.Address
                && this.BlocksCount == other.BlocksCount
                && this.CashRegisterCode == other.CashRegisterCode
                && this.Date == other.Date
                && string.Equals(this.InternalId, other.InternalId, StringComparison.OrdinalIgnoreCase)
                && string.Equals(this.ExternalId, other.ExternalId, StringComparison.Ordinal)
                && string.Equals(this.UUID, other.UUID, StringComparison.OrdinalIgnoreCase)
                && string.Equals(this.OriginUUID, other.OriginUUID, StringComparison.OrdinalIgnoreCase)
                && this.SendingCount == other.SendingCount;
        }

        #endregion
    }
}
