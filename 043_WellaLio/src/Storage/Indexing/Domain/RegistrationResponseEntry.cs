/*
 * Base for registration response entries. It holds the UUID of the request it answers, a processed
 * flag and a link to the request, and adds header checks and a virtual Equals.
 */
using System;

using WellaLio.Core.Data;
using WellaLio.Infrastructure.Storage.Core.Memory.Domain;
using WellaLio.Storage.Indexing.Domain.Extensions;

namespace WellaLio.Storage.Indexing.Domain
{
    internal abstract class RegistrationResponseEntry : RegistrationEntry
    {
        #region Constructors

        protected RegistrationResponseEntry()
        {

        }

        #endregion

        #region Properties

        public string RequestUUID { get; set; }

        public bool IsProcessed { get; set; }

        /// <summary>
        /// Not compared by Equals; each subclass exposes it with a narrower type.
        /// </summary>
        public RegistrationRequestEntry Request { get; set; }

        #endregion

        #region Methods

        public override void EnsureContentMatch(IWormMemoryEntryContentHeader contentHeader)
        {
            base.EnsureContentMatch(contentHeader);

            // For a response, the header's UUID field must equal GetRequestUUID, which ties the
            // response to its request's UUID.
            var largestRequestUUID = contentHeader.UUID;
            var requestUUID = this.GetRequestUUID();
            if (largestRequestUUID != requestUUID)
                throw new InvalidOperationException("UUID mismatch.");

            if (contentHeader.IsProcessed != this.IsProcessed)
                throw new InvalidOperationException("IsProcessed mismatch.");
        }
        /// <summary>
        /// Same instance gives true, and null gives false. RequestUUID ignores case, and Request is
        /// not compared.
        /// </summary>
        public virtual bool Equals(RegistrationResponseEntry other, bool skipIdCheck)
        {
            if (object.ReferenceEquals(this, other))
                return true;

            return other != null
                && (skipIdCheck || this.Id == other.Id)
                && this.Address == other.Address
                && this.BlocksCount == other.BlocksCount
                && this.Date == other.Date
                && string.Equals(this.RequestUUID, other.RequestUUID, StringComparison.OrdinalIgnoreCase)
                && this.IsProcessed == other.IsProcessed;
        }


        #endregion
    }
}
