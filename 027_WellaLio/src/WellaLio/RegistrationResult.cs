/*
 * Models a registration result as a required header plus an optional warning. The header records
 * the processing date, the result's own UUID and the UUID of the request it answers, without any
 * checks. The warning is a sealed record, so two warnings are equal when their code and message
 * fields are equal.
 */
using System;

namespace WellaLio;

public abstract class RegistrationResult
{
    private readonly RegistrationResultHeader _header;
    private readonly RegistrationResultWarning? _warning;

    protected RegistrationResult(RegistrationResultHeader header,
                                 RegistrationResultWarning? warning)
    {
        // Only the header is required; a null warning means no warning was returned.
        _header = header ?? throw new ArgumentNullException(nameof(header));
        _warning = warning;
    }

    public RegistrationResultHeader Header
    {
        get { return _header; }
    }

    public RegistrationResultWarning? Warning
    {
        get { return _warning; }
    }

}

public sealed class RegistrationResultHeader
{
    private readonly DateTimeOffset _processDate;
    private readonly Guid _uuid;
    private readonly Guid _requestUuid;

    /// <summary>
    /// None of the three values is validated, so Guid.Empty UUIDs are accepted.
    /// </summary>
    public RegistrationResultHeader(DateTimeOffset processDate, Guid uuid, Guid requestUuid)
    {
        _processDate = processDate;
        _uuid = uuid;
        _requestUuid = requestUuid;
    }

    public DateTimeOffset ProcessDate
    {
        get { return _processDate; }
    }

    public Guid UUID
    {
        get { return _uuid; }
    }

    public Guid RequestUUID
    {
        get { return _requestUuid; }
    }

}

public sealed record RegistrationResultWarning
{
    private readonly Int32 _code;
    private readonly String _message;

    /// <summary>
    /// The code and message are stored as given, and the message is not null-checked.
    /// </summary>
    public RegistrationResultWarning(Int32 code, String message)
    {
        _code = code;
        _message = message;
    }

    public Int32 Code
    {
        get { return _code; }
    }

    public String Message
    {
        get { return _message; }
    }
}
