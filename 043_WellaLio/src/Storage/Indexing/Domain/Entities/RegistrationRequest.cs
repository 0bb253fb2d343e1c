/*
 * EF Core base entity for registration requests. It stores identifiers, a sending count and a
 * processed flag, links to its response, and dispatches creation from an exchange to the receipt
 * or location subclass by type. The processed flag is kept as true or null, never false.
 * GetIsProcessed and SetIsProcessed expose it as a plain bool.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using Microsoft.EntityFrameworkCore;

using WellaLio.Core.Data;
using WellaLio.Infrastructure.Storage.Core.Memory.Domain;
using WellaLio.Storage.Indexing.Domain.Extensions;

namespace WellaLio.Storage.Indexing.Domain.Entities
{
    internal abstract class RegistrationRequest : Registration
                                                , IRegistrationTypeQueryableModel
                                                , ICashRegisterCodeQueryableModel
                                                , IRegistrationOriginUuidQueryableModel
                                                , IRegistrationInternalIdQueryableModel
                                                , IRegistrationExternalIdQueryableModel
                                                , IRegistrationUuidQueryableModel
                                                , IRegistrationSendingCountQueryableModel
    {
        #region Fields

        /// <summary>
        /// Backing store for IsProcessed; the setter lets it hold only true or null.
        /// </summary>
        private bool? isProcessed;
        
        #endregion

        #region Properties

        [Column("InternalId")]
        [MaxLength(36)]
        public string InternalId { get; set; }

        [Column("ExternalId")]
        [MaxLength(40)]
        public string ExternalId { get; set; }

        [Column("UUID")]
        [MaxLength(36)]
        [Required]
        public string UUID { get; set; }

        [Column("OriginUUID")]
        [MaxLength(36)]
        [Required]
        public string OriginUUID { get; set; }
        
        /// <summary>
        /// The range starts at uint.MinValue + 1, so validation rejects a SendingCount of 0.
        /// </summary>
        [Column("SendingCount")]
        [Range((double)uint.MinValue + 1, (double)uint.MaxValue)]
        public uint SendingCount { get; set; }

        [Column("IsProcessed")]
        public bool? IsProcessed
        {
            get
            {
                return this.isProcessed;
            }
            set
            {
                // Any value other than true is stored as null. Setting false gives null, so
                // unprocessed rows hold null in the column rather than false.
                this.isProcessed = value == true ? true : default(bool?);
            }
        }

        public RegistrationResponse Response { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// True only when the stored value is true; null reads as false.
        /// </summary>
        public bool GetIsProcessed()
        {
            return this.IsProcessed == true;
        }

        public void SetIsProcessed(bool isProcessed)
        {
            this.IsProcessed = isProcessed ? true : default(bool?);
        }

        /// <summary>
        /// Picks the subclass by exchange.Type and casts the exchange through object to the
        /// matching exchange class. An exchange whose Type does not fit its runtime class fails
        /// that cast, and any other type throws NotImplementedException.
        /// </summary>
        internal static RegistrationRequest Create(RegistrationEntryExchange exchange, bool includeNavigationProperties)
        {
            if (exchange == null)
                throw new ArgumentNullException(nameof(exchange));

            switch (exchange.Type)
            {
                case RegistrationType.Receipt:
                    return ReceiptRegistrationRequest.Create((ReceiptRegistrationEntryExchange)(object)exchange, includeNavigationProperties);
                case RegistrationType.Location:
                    return LocationRegistrationRequest.Create((LocationRegistrationEntryExchange)(object)exchange, includeNavigationProperties);
                default:
                    throw new NotImplementedException();
            }
        }

        public abstract RegistrationRequestEntry ToRegistrationRequestEntry(bool includeNavigationProperties = true);

        #endregion
    }
}
