/*
 * EF Core base entity for registration responses. It holds the UUID of the request it answers, a
 * processed flag and a link back to the request, and dispatches creation by type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using Microsoft.EntityFrameworkCore;

using WellaLio.Core.Data;

namespace WellaLio.Storage.Indexing.Domain.Entities
{
    internal abstract class RegistrationResponse : Registration, IRegistrationTypeQueryableModel
    {
        #region Properties

        [Column("RequestUUID")]
        [MaxLength(36)]
        [Required]
        public string RequestUUID { get; set; }

        /// <summary>
        /// Unlike the request's nullable flag, this is a plain bool, so false is stored as false.
        /// </summary>
        [Column("IsProcessed")]
        public bool IsProcessed { get; set; }

        public RegistrationRequest Request { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Mirrors RegistrationRequest.Create. Receipt and location exchanges go to their subclass
        /// factories after a cast through object, and other types throw NotImplementedException.
        /// </summary>
        public static RegistrationResponse Create(RegistrationEntryExchange exchange, bool includeNavigationProperties)
        {
            if (exchange == null)
                throw new ArgumentNullException(nameof(exchange));

            switch (exchange.Type)
            {
                case RegistrationType.Receipt:
                    return ReceiptRegistrationResponse.Create((ReceiptRegistrationEntryExchange)(object)exchange, includeNavigationProperties);
                case RegistrationType.Location:
                    return LocationRegistrationResponse.Create((LocationRegistrationEntryExchange)(object)exchange, includeNavigationProperties);
                default:
                    throw new NotImplementedException();
            }
        }

        public abstract RegistrationResponseEntry ToRegistrationResponseEntry(bool includeNavigationProperties = true);

        #endregion
    }
}
