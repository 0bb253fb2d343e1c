using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Annotations;

/// <summary>
/// Provides methods for creating <see cref="MessageVersion"/> instances.
/// </summary>
internal static class MessageVersions
{
    /// <summary>
    /// SOAP 1.2 without addressing is built once and cached, because MessageVersion offers no
    /// predefined instance for this combination.
    /// </summary>
    private static readonly MessageVersion _soap12 = MessageVersion.CreateVersion(EnvelopeVersion.Soap12, AddressingVersion.None);

    /// <summary>
    /// Gets a <see cref="MessageVersion"/> instance that indicates the latest version of the SOAP (Simple Object Access Protocol) envelope.
    /// </summary>
    public static MessageVersion Default => MessageVersion.Default;

    /// <summary>
    /// Gets a <see cref="MessageVersion"/> instance that corresponds to no particular SOAP (Simple Object Access Protocol) envelope version.
    /// </summary>
    public static MessageVersion None => MessageVersion.None;

    /// <summary>
    /// Gets a <see cref="MessageVersion"/> instance that corresponds to SOAP 1.1 and no addressing.
    /// </summary>
    public static MessageVersion Soap11 => MessageVersion.Soap11;


    /// <summary>
    /// Gets a <see cref="MessageVersion"/> instance that corresponds to SOAP 1.1 and <c>WSAddressingAugust2004</c>.
    /// </summary>
    public static MessageVersion Soap11WSAddressingAugust2004 => MessageVersion.Soap11WSAddressingAugust2004;

    /// <summary>
    /// Gets a <see cref="MessageVersion"/> instance that corresponds to SOAP 1.2 and no addressing.
    /// </summary>
    public static MessageVersion Soap12 => _soap12;


    /// <summary>
    /// Gets a <see cref="MessageVersion"/> instance that corresponds to SOAP 1.2 and <c>WSAddressing10</c>.
    /// </summary>
    public static MessageVersion Soap12WSAddressing10 => MessageVersion.Soap12WSAddressing10;

    /// <summary>
    /// Gets a <see cref="MessageVersion"/> instance that corresponds to SOAP 1.2 and <c>WSAddressingAugust2004</c>.
    /// </summary>
    public static MessageVersion Soap12WSAddressingAugust2004 => MessageVersion.Soap12WSAddressingAugust2004;


    /// <summary>
    /// Creates a <see cref="MessageVersion"/> based on a specified envelope version.
    /// </summary>
    /// <param name="envelopeVersion">An <see cref="EnvelopeVersion"/> that specifies the SOAP (Simple Object Access Protocol) envelope version to use as the basis for the <see cref="MessageVersion"/> object.</param>
    /// <returns>An object of type <see cref="MessageVersion"/> that is based on a specified envelope version.</returns>
    public static MessageVersion Create(EnvelopeVersion envelopeVersion) => MessageVersion.CreateVersion(envelopeVersion);

    /// <summary>
    /// Creates a <see cref="MessageVersion"/> object based on the specified SOAP and WS-Addressing version.
    /// </summary>
    /// <param name="envelopeVersion">An <see cref="EnvelopeVersion"/> that specifies the SOAP (Simple Object Access Protocol) envelope version to use as the basis for the <see cref="MessageVersion"/> object.</param>
    /// <param name="addressingVersion">An <see cref="AddressingVersion"/> that indicates the WS-Addressing version to use as the basis for the <see langword="MessageVersion"/> object.</param>
    /// <returns>An object of type <see cref="MessageVersion"/> that is based on the specified SOAP (Simple Object Access Protocol) and WS-Addressing version.</returns>
    public static MessageVersion CreateWithAddressing(EnvelopeVersion envelopeVersion, AddressingVersion addressingVersion) => MessageVersion.CreateVersion(envelopeVersion, addressingVersion);
}
