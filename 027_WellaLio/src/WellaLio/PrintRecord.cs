using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using WellaLio.Core.Data.Records;
using NotNullAttribute = System.Diagnostics.CodeAnalysis.NotNullAttribute;

namespace WellaLio;

/// <summary>
/// Represents a repository record of part of communication with the garleLia system about cash register print for single cash register.
/// </summary>
/// <remarks>
/// An instance of the <see cref="PrintRecord"/> class represents a repository record of part of communication with the garleLia system about cash register print for single cash register.
/// </remarks>
public sealed class PrintRecord : Record
{
    #region Fields

    /// <summary>
    /// Content is exposed read-only. The array behind it is never handed out by this class.
    /// </summary>
    private readonly IReadOnlyList<byte> m_Content;
    private readonly string? m_MediaType;
    private readonly DateTimeOffset m_CreateDate;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PrintRecord"/> class with specified values.
    /// </summary>
    /// <param name="content">Byte array containing document system content. To convert to <see cref="string"/> use i.e. <see cref="Encoding.UTF8"/> encoding.</param>
    /// <param name="mediaType">Document media type (MIME Type).</param>
    /// <exception cref="ArgumentNullException"><paramref name="content"/> is null.</exception>
    public PrintRecord(byte[] content, string? mediaType = default)
        : this(default, (content ?? throw new ArgumentNullException(nameof(content))).ToReadOnlyCollection(), mediaType)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PrintRecord"/> class with specified create date and content and media type.
    /// </summary>
    /// <param name="createDate">The create date of this record.</param>
    /// <param name="content">Byte array containing document system content. To convert to <see cref="string"/> use i.e. <see cref="Encoding.UTF8"/> encoding.</param>
    /// <param name="mediaType">Document media type (MIME Type).</param>
    /// <exception cref="ArgumentNullException"><paramref name="content"/> is null.</exception>
    public PrintRecord(DateTimeOffset createDate, byte[] content, string? mediaType = default)
        : this(createDate, (content ?? throw new ArgumentNullException(nameof(content))).ToReadOnlyCollection(), mediaType)
    {
    }

    /// <summary>
    /// Both public constructors end here once the byte array has been wrapped by
    /// ToReadOnlyCollection. The constructor without a date passes the default DateTimeOffset.
    /// </summary>
    PrintRecord(DateTimeOffset createDate, IReadOnlyList<byte> content, string? mediaType = default)
    {
        m_CreateDate = createDate;
        // This check repeats the callers' own null checks, so content is guaranteed non-null even
        // if this constructor gains another caller.
        m_Content = content ?? throw new ArgumentNullException(nameof(content));
        m_MediaType = mediaType;
    }
    #endregion

    /// <summary>
    /// Reads the whole stream into memory. The stream is neither closed nor disposed here; the
    /// caller keeps ownership.
    /// </summary>
    internal static PrintRecord FromStream(Stream? stream, DateTimeOffset createDate, string? mediaType = default)
    {
        if (stream is null)
            throw new ArgumentNullException(nameof(stream));

        // Both checks come before any access to Position or Length, which need a readable,
        // seekable stream.
        if (!stream.CanRead)
            throw new ArgumentException(Messages.Strings.NomohmemcitajudrodtehtoulozrizeniaThestreamisnotreadable, nameof(stream));

        if (!stream.CanSeek)
            throw new ArgumentException(Messages.Strings.UdrodtystjepotrebnelozrazUdaji, nameof(stream));

        // Rewinds to the start, so the full content is read whatever position the stream was left
        // at.
        stream.Position = 0;
        var length = stream.Length;

        // A byte array is indexed by int. For example, a length of 3,000,000,000 exceeds
        // 2,147,483,647 and throws instead of overflowing in the cast below.
        if (length > int.MaxValue)
            throw new IOException(Messages.Strings.UdrodtysjepotrebnechitataptilaprelohaviezakbajtowTheholdingthereceived);

        var binaryReceiptImage = new byte[(int)length];

        // Only one Read call is made. Any count below the stream length throws
        // EndOfStreamException.
        if (stream.Read(binaryReceiptImage, 0, binaryReceiptImage.Length) != binaryReceiptImage.Length)
            throw new EndOfStreamException(Messages.Strings.UdrodtysadotknulkokneohoulosaneskuspestatoteusredUnexpectedend);

        // Goes through the public byte[] constructor, so the array is wrapped with
        // ToReadOnlyCollection like any other caller's content.
        return new PrintRecord(createDate, binaryReceiptImage, mediaType);
    }

    /// <summary>
    /// Gets the byte array containing document system content.
    /// </summary>
    /// <returns>Byte array containing document system content. To convert to <see cref="string"/> use i.e. <see cref="Encoding.UTF8"/> encoding.</returns>
    public IReadOnlyList<byte> Content => m_Content;

    /// <summary>
    /// Gets document media type (MIME Type).
    /// </summary>
    /// <returns>Document media type (MIME Type).</returns>
    public string? MediaType => m_MediaType;

    /// <inheritdoc />
    public override DateTimeOffset CreateDate => m_CreateDate;
}
