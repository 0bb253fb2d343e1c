using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using WellaLio;
using WellaLio.Core.Data.Records;
using NotNullAttribute = System.Diagnostics.CodeAnalysis.NotNullAttribute;

namespace WellaLio;

/// <summary>
/// Represents a repository record of part of communication with the garleLia system that is not managed by the library, but happens.
/// </summary>
/// <remarks>
/// An instance of the <see cref="ExternalCommunicationRecord"/> class represents a repository record of part of communication with the garleLia system that is not managed by the library, but happens.
/// </remarks>
public sealed class ExternalCommunicationRecord : Record
{
    #region Fields

    /// <summary>
    /// This derives from Record, not CashRegisterRecord. It therefore carries no DIC or cash
    /// register code and is tied to a register only through whatever the caller stores in it.
    /// </summary>
    private readonly DateTimeOffset m_CreateDate;
    private readonly IReadOnlyList<byte> m_Content;
    private readonly string m_System;
    private readonly string? m_Endpoint;
    private readonly CommunicationDirection m_Direction;
    private readonly string? m_MediaType;
    private readonly string? m_CorrelationId;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ExternalCommunicationRecord"/> class with specified data.
    /// </summary>
    /// <param name="createDate">Timestamp of this communication.</param>
    /// <param name="content">Byte array containing communication content. To convert to <see cref="string"/> use i.e. <see cref="System.Text.Encoding.UTF8"/> encoding.</param>
    /// <param name="system">A source or a name of a system which is a producer of this record.</param>
    /// <param name="direction">Inbound or outbound communication.</param>
    /// <param name="endpoint">Source or destination system URL.</param>
    /// <param name="mediaType">Content <see href="https://en.wikipedia.org/wiki/Media_type">media type</see> (aka MIME Type).</param>
    /// <param name="correlationId">Unique identifier of a transaction this communication is a part of.</param>
    public ExternalCommunicationRecord(DateTimeOffset createDate, byte[] content,
        string system, CommunicationDirection direction, string? endpoint = default, string? mediaType = default, string? correlationId = default)
    {
        // Only createDate, content, system and direction are positional. Endpoint, media type and
        // correlation id default to null when omitted.
        m_CreateDate = createDate;
        // The caller's array itself is kept, since byte[] is an IReadOnlyList<byte>. Writes the
        // caller makes to that array later will show through Content.
        m_Content = content;
        m_System = system;
        m_Direction = direction;
        m_Endpoint = endpoint;
        m_MediaType = mediaType;
        m_CorrelationId = correlationId;
    }

    #endregion

    /// <inheritdoc/>
    public override DateTimeOffset CreateDate => m_CreateDate;

    /// <summary>
    /// Gets byte array containing communication content.
    /// </summary>
    /// <returns>Byte array containing communication content. To convert to <see cref="string"/> use i.e. <see cref="System.Text.Encoding.UTF8"/> encoding.</returns>
    public IReadOnlyList<byte> Content => m_Content;

    /// <summary>
    /// Gets a source or a name of a system which is a producer of this record.
    /// </summary>
    /// <returns>A source or a name of a system which is a producer of this record.</returns>
    public string System => m_System;

    /// <summary>
    /// Gets source or destination system URL.
    /// </summary>
    public string? Endpoint => m_Endpoint;

    /// <summary>
    /// Gets inbound or outbound communication.
    /// </summary>
    public CommunicationDirection Direction => m_Direction;

    /// <summary>
    /// Gets content <see href="https://en.wikipedia.org/wiki/Media_type">media type</see> (aka MIME Type).
    /// </summary>
    public string? MediaType => m_MediaType;

    /// <summary>
    /// Gets unique identifier of a transaction this communication is a part of.
    /// </summary>
    public string? CorrelationId => m_CorrelationId;
}
