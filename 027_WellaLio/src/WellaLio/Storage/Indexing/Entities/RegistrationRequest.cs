/*
 * Shared base for registration request rows, holding the identifiers, the sending count, a link to
 * the response and a processed flag kept as true or null. Create sends an exchange record to the
 * receipt or location factory according to its Type. Subclasses supply ToRegistrationRequestEntry
 * to convert the row back into a storage entry.
 */
#nullable enable
using Commands;
using Exchange;
using Storage;
using CashRegister;
using App.Printing.Storage;
using Replies;
using Messages;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WellaLio.Storage.Indexing.Domain.Entities;

namespace WellaLio.Storage.Indexing.Entities
{
    internal abstract class RegistrationRequest : Registration, IRegistrationTypeQueryableModel, ICashRegisterCodeQueryableModel, IRegistrationOriginUuidQueryableModel, IRegistrationInternalIdQueryableModel, IRegistrationExternalIdQueryableModel, IRegistrationUuidQueryableModel, IRegistrationSendingCountQueryableModel
    {
        /// <summary>
        /// Backing field for IsProcessed; since only the property setter writes it, it holds only
        /// true or null.
        /// </summary>
        private bool? isProcessed;

        public RegistrationResponse Response { get; set; }

        [Column("InternalId")]
        [StringLength(36)]
        public string? InternalId { get; set; }

        [Column("ExternalId")]
        [StringLength(40)]
        public string? ExternalId { get; set; }

        [Column("UUID")]
        [StringLength(36)]
        [Required]
        public string UUID { get; set; }

        [Column("OriginUUID")]
        [StringLength(36)]
        [Required]
        public string OriginUUID { get; set; }

        /// <summary>
        /// Validation requires SendingCount to be at least 1.
        /// </summary>
        [Column("SendingCount")]
        [Range(1d, UInt32.MaxValue)]
        public uint SendingCount { get; set; }

        [Column("IsProcessed")]
        public bool? IsProcessed
        {
            get
            {
                return isProcessed;
            }
            set
            {
                // False and null both become null, so a stored false never appears: true stays
                // true, and anything else is stored as null.
                if (!value.GetValueOrDefault())
                {
                    value = null;
                }
                isProcessed = value;
            }
        }

        /// <summary>
        /// Reads null as false, so callers see a plain flag.
        /// </summary>
        public bool GetIsProcessed()
        {
            return IsProcessed.GetValueOrDefault();
        }

        /// <summary>
        /// Gives the same result as assigning through the property, because the setter would turn
        /// false into null anyway.
        /// </summary>
        public void SetIsProcessed(bool isProcessed)
        {
            bool? f;
            if (isProcessed == false)
            {
                f = null;
            }
            else
            {
                f = true;
            }
            IsProcessed = f;
        }

        public abstract RegistrationBase ToRegistrationRequestEntry(bool includeNavigationProperties = true);

        internal static RegistrationRequest Create(RegistrationRecord exchange, bool includeNavigationProperties)
        {
            if (exchange is null)
            {
                throw new ArgumentNullException(Strings.ExchangeArgumentName());
            }
            // The cast must match the record's runtime type: a Receipt type on a record that is
            // not a ReceiptExchange throws InvalidCastException. Any type other than Receipt or
            // Location throws ArgumentOutOfRangeException.
            if (exchange.Type == RegistrationType.Receipt)
            {
                return ReceiptRegistrationRequest.Create((ReceiptExchange)exchange, includeNavigationProperties);
            }
            if (exchange.Type == RegistrationType.Location)
            {
                return LocationRegistrationRequest.Create((LocationExchange)exchange, includeNavigationProperties);
            }
            throw new ArgumentOutOfRangeException(Strings.ExchangeArgumentName());
        }

        protected RegistrationRequest()
        {
        }
    }
}
