namespace ChduLite.Initialization;

/// <summary>
/// The identification a card reports.
/// </summary>
internal interface ICardIdentifier
{
    /// <summary>The card's serial number in hexadecimal digits.</summary>
    string ProductSerialNumberHex { get; }

    /// <summary>The revision of the card's format; null when the card reports none.</summary>
    Version? ProductRevision { get; }
}
