/*
 * Abstract base for stored registration responses. RequestUUID ties each response to its request,
 * matching the request's UUID. Create dispatches an exchange record to the Receipt or Location
 * subclass by its Type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using App.Printing.Storage;
using Commands;
using Exchange;
using WellaLio.Entries;
using WellaLio.Storage.Indexing.Domain.Entities;

namespace WellaLio.Storage.Indexing.Entities;

internal abstract class RegistrationResponse : Registration, IRegistrationTypeQueryableModel
{
    /// <summary>
    /// Length 36 fits a UUID in its hyphenated text form. The request-response join matches on this
    /// column.
    /// </summary>
    [Column("RequestUUID")]
    [StringLength(36)]
    [Required]
    public string RequestUUID { get; set; }

    [Column("IsProcessed")]
    public bool IsProcessed { get; set; }

    public RegistrationRequest Request { get; set; }

    public abstract ResponseBase ToRegistrationResponseEntry(bool includeNavigationProperties = true);

    /// <summary>
    /// Null throws ArgumentNullException, and any type other than Receipt or Location throws
    /// ArgumentOutOfRangeException. The casts throw InvalidCastException if the record's runtime
    /// class doesn't match its Type.
    /// </summary>
    public static RegistrationResponse Create(RegistrationRecord exchange, bool includeNavigationProperties)
    {
        if (exchange is null)
        {
            throw new ArgumentNullException(nameof(exchange));
        }
        else if (exchange.Type == RegistrationType.Receipt)
        {
            return ReceiptRegistrationResponse.Create((ReceiptExchange)exchange, includeNavigationProperties);
        }
        else if (exchange.Type == RegistrationType.Location)
        {
            return LocationRegistrationResponse.Create((LocationExchange)exchange, includeNavigationProperties);
        }

        throw new ArgumentOutOfRangeException(nameof(exchange));
    }
}
