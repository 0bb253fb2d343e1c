/*
 * Carries a registration request's Guid id, an optional external identifier, a required header and
 * required data. The shorter constructor chains with a null external id. Only the header and data
 * are null-checked, and the id is stored as given.
 */
using System;

namespace WellaLio;

public abstract class RegistrationRequest
{
    private readonly Guid _id;
    private readonly Identifier? _externalId;
    private readonly RegistrationRequestHeader _header;
    private readonly RegistrationRequestData _data;

    protected RegistrationRequest(Guid id,
                                  RegistrationRequestHeader header,
                                  RegistrationRequestData data)
        : this(id, null, header, data)
    {
    }

    protected RegistrationRequest(Guid id,
                                  Identifier? externalId,
                                  RegistrationRequestHeader header,
                                  RegistrationRequestData data)
    {
        // The id is not checked against Guid.Empty, unlike the header's UUID.
        _id = id;
        _externalId = externalId;
        _header = header ?? throw new ArgumentNullException(nameof(header));
        _data = data ?? throw new ArgumentNullException(nameof(data));
    }

    public Guid Id
    {
        get { return _id; }
    }

    public Identifier? ExternalId
    {
        get { return _externalId; }
    }

    public RegistrationRequestHeader Header
    {
        get { return _header; }
    }

    public RegistrationRequestData Data
    {
        get { return _data; }
    }

}
