using System;
using WellaLio.Core.Data;
using NotNullAttribute = System.Diagnostics.CodeAnalysis.NotNullAttribute;

namespace WellaLio;

/// <summary>
/// Represents a request to the garleLia system to register location of the cash register.
/// </summary>
/// <remarks>
/// An instance of the <see cref="RegisterLocationRequest"/> class expresses a request to the garleLia system to register location of the cash register.
/// </remarks>
/// <seealso cref="CashRegisterLocation"/>
public sealed class RegisterLocationRequest : RegisterRequest
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RegisterLocationRequest"/> class that represents new cash register location information registration.
    /// </summary>
    /// <param name="location">A new location for the cash register.</param>
    /// <exception cref="ArgumentNullException">Any argument is null.</exception>
    public RegisterLocationRequest(CashRegisterLocation location)
        : this(default, location)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RegisterLocationRequest"/> class  that represents modification of cash register location information registration.
    /// </summary>
    /// <param name="externalId">An external identifier by the given receipt request of <see cref="Data"/>.<see cref="CashRegisterLocation.CashRegisterCode"/>.</param>
    /// <param name="location">A new location for the cash register.</param>
    /// <exception cref="ArgumentNullException">Any argument is null.</exception>
    public RegisterLocationRequest(Identifier? externalId, CashRegisterLocation location)
        : base(externalId, location)
    {
    }

    #endregion

    /// <summary>
    /// Gets associated cash register location.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="CashRegisterLocation"/> representing the registered cash register location.
    /// </value>
    new public CashRegisterLocation Data => (CashRegisterLocation)base.Data;

    /// <summary>
    /// Builds the location registration request that is sent. id becomes the request identifier,
    /// and ExternalId is taken from this instance.
    /// </summary>
    public LocationRegistrationRequest CreateRegistrationRequest(SWID swId, Guid id, DateTimeOffset now, Identity identity)
    {
        // A default SWID is rejected the same way as a null argument.
        if (swId == default)
            throw new ArgumentNullException(nameof(swId));

        if (identity is null)
            throw new ArgumentNullException(nameof(identity));

        // The identity must belong to the same cash register as this location. A mismatch throws
        // before any part of the request is built.
        if (identity.OrganizationUnit.CashRegisterCode != Data.CashRegisterCode)
            throw new InvalidOperationException(Messages.Strings.ZiadostmagenerovatzaregistrovaniumiestapreregistrovcuskasuktoramastavavypouilaodliadokBolazadanaGenerate);

        // A fresh Guid is generated on every call, so two requests built from the same object
        // differ in this header value.
        var swOvereniaXMLVer = Guid.NewGuid();
        // The same now value is passed to both the header and the location, so they carry one
        // timestamp.
        var registrationRequestHeader = new LocationRegistrationRequestHeader(now, swId, swOvereniaXMLVer);
        // The DIC comes from the identity, not from Data. The cash register code and location come
        // from Data.
        var registrationRequestLocation = new LocationRegistrationRequestLocation(now, identity.DIC, Data.CashRegisterCode, Data.Location);
        return new LocationRegistrationRequest(id, ExternalId, registrationRequestHeader, registrationRequestLocation);
    }
}
