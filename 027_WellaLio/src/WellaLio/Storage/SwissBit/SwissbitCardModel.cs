/*
 * Recognizes supported Swissbit cards. A static list holds the accepted models, and IsMatch
 * compares a card's reported memory status against one model field by field. EnsureIsKnown walks
 * that list and throws when no model fits.
 */
using System;
using System.Collections.Generic;
using CyroRex.SwissbitWormApi;
using LocalizationResource = WellaLio.Resources.WellaLio.Storage;

namespace WellaLio.Storage.SwissBit;

public sealed record SwissbitCardModel
{
    /// <summary>
    /// Currently the only entry in KnownModels, so a card must report exactly these five values to
    /// pass EnsureIsKnown.
    /// </summary>
    private static readonly SwissbitCardModel cfastUltra64Model = new SwissbitCardModel(
        customizationIdentifier: "EET",
        applicationId: "RKSV",
        manufacturerId: 0x5D,
        productName: "cFAST-Ultra-64GB",
        productRevision: new Version(1, 0));

    private static readonly IReadOnlyList<SwissbitCardModel> knownModels =
        new SwissbitCardModel[] { cfastUltra64Model };

    private readonly string customizationIdentifier;
    private readonly string applicationId;
    private readonly byte manufacturerId;
    private readonly string productName;
    private readonly Version productRevision;

    /// <summary>
    /// Rejects null for every string and the Version, so IsMatch never compares against a missing
    /// expected value.
    /// </summary>
    internal SwissbitCardModel(
        string customizationIdentifier, string applicationId, byte manufacturerId, string productName, Version productRevision)
    {
        this.customizationIdentifier = customizationIdentifier ?? throw new ArgumentNullException(nameof(customizationIdentifier));
        this.applicationId = applicationId ?? throw new ArgumentNullException(nameof(applicationId));
        this.productName = productName ?? throw new ArgumentNullException(nameof(productName));
        this.productRevision = productRevision ?? throw new ArgumentNullException(nameof(productRevision));
        this.manufacturerId = manufacturerId;
    }

    public static IReadOnlyList<SwissbitCardModel> KnownModels => knownModels;

    public string CustomizationIdentifier => customizationIdentifier;

    public string ApplicationId => this.applicationId;

    public byte ManufacturerId => manufacturerId;

    public string ProductName => this.productName;

    public Version ProductRevision => productRevision;

    /// <summary>
    /// All five values must be equal. Strings compare ordinally and case-sensitively. Version's ==
    /// compares components, so 1.0 matches but 1.0.0 does not. A null memoryStatus throws at the
    /// CardId read.
    /// </summary>
    public bool IsMatch(IWormApiMemoryStatus memoryStatus)
    {
        var cardId = memoryStatus.CardId;

        return memoryStatus.CustomizationIdentifier == this.CustomizationIdentifier &&
            cardId.ApplicationId == this.ApplicationId &&
            cardId.ManufacturerId == this.ManufacturerId &&
            cardId.ProductName == this.ProductName &&
            cardId.ProductRevision == this.ProductRevision;
    }

    /// <summary>
    /// Returns at the first matching model. Otherwise it throws NotSupportedException with the
    /// card's reported values appended to the localized message.
    /// </summary>
    public static void EnsureIsKnown(IWormApiMemoryStatus memoryStatus)
    {
        foreach (var model in SwissbitCardModel.KnownModels)
        {
            if (model.IsMatch(memoryStatus))
            {
                return;
            }
        }

        throw new NotSupportedException($@"{LocalizationResource.SwissbitCardNotMatchingKnownModels}
  [CustomizationIdentifier: '{memoryStatus.CustomizationIdentifier}',
   ApplicationId: '{memoryStatus.CardId.ApplicationId}',
   ManufacturerId: '{memoryStatus.CardId.ManufacturerId}',
   ProductName: '{memoryStatus.CardId.ProductName}',
   ProductRevision: '{memoryStatus.CardId.ProductRevision}'].");
    }
}
