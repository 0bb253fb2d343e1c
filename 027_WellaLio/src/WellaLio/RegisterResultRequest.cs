using System;

namespace WellaLio;

/// <summary>
///   Represents a request to register a sale.
/// </summary>
public abstract class RegisterResultRequest
{
    private readonly Guid id;
    private readonly Identifier externalId;
    private readonly DateTimeOffset date;
    private readonly RegistrationRequestData data;
    /// <summary>
    /// This is the number of times the request has been sent. It is stored as given and never
    /// changed here.
    /// </summary>
    private readonly uint sendingCount;

    /// <summary>
    ///   Initializes a new instance.
    /// </summary>
    /// 
    /// <param name="id">
    ///   <see cref="Id" />.
    /// </param>
    /// 
    /// <param name="externalId">
    ///   <see cref="ExternalId" />.
    /// </param>
    /// 
    /// <param name="date">
    ///   <see cref="Date" />.
    /// </param>
    /// 
    /// <param name="sendingCount">
    ///   <see cref="SendingCount" />.
    /// </param>
    /// 
    /// <param name="data">
    ///   <see cref="Data" />.
    /// </param>
    /// 
    /// <exception cref="ArgumentNullException">
    ///   <paramref name="data" /> is <c>null</c>.
    /// </exception>
    protected RegisterResultRequest(Guid id, Identifier externalId, DateTimeOffset date, uint sendingCount, RegistrationRequestData data)
    {
        this.id = id;
        this.externalId = externalId;
        this.date = date;
        this.sendingCount = sendingCount;
        // Only data is checked for null. The other values are stored without validation, so a
        // sending count of zero is accepted.
        this.data = data ?? throw new ArgumentNullException(nameof(data));
    }

    /// <summary>
    ///   Gets an ID.
    /// </summary>
    public Guid Id => id;

    /// <summary>
    ///   Gets an external ID.
    /// </summary>
    public Identifier ExternalId => externalId;

    /// <summary>
    ///   Gets a date when request was created.
    /// </summary>
    public DateTimeOffset Date => date;

    /// <summary>
    ///   Gets data of the request.
    /// </summary>
    public RegistrationRequestData Data => data;

    /// <summary>
    ///   Gets sending count.
    /// </summary>
    public uint SendingCount => sendingCount;
}
