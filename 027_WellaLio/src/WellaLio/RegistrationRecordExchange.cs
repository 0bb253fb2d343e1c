/*
 * Holds a request record and an optional response record. When both are given, they must refer to
 * the same request UUID. Subclasses supply the conversions to a RegisterResult and to a
 * RegistrationExchange.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace WellaLio;

public abstract class RegistrationRecordExchange
{
    private readonly RegistrationRequestRecord _requestRecord;
    private readonly RegistrationResponseRecord? _responseRecord;

    /// <summary>
    /// Chained by the two-argument constructor, so the null check on requestRecord always runs
    /// before the UUID comparison below.
    /// </summary>
    protected RegistrationRecordExchange(RegistrationRequestRecord requestRecord)
    {
        _requestRecord = requestRecord
                         ?? throw new ArgumentNullException(nameof(requestRecord));
    }

    protected RegistrationRecordExchange(RegistrationRequestRecord requestRecord, RegistrationResponseRecord? responseRecord)
        : this(requestRecord)
    {
        // The request's header UUID must equal the UUID of the request that the response record
        // carries. A mismatch throws ArgumentException, while a null response skips the check.
        if (responseRecord != null
            && requestRecord.Request.Header.UUID != responseRecord.Request.UUID)
        {
            throw new ArgumentException("The request UUIDs of the reauest and response must match.", nameof(responseRecord));
        }

        _responseRecord = responseRecord;
    }

    public RegistrationRequestRecord RequestRecord
    {
        get { return _requestRecord; }
    }

    public RegistrationResponseRecord? ResponseRecord
    {
        get { return _responseRecord; }
    }

    public abstract RegisterResult ToRegisterResult();

    public abstract RegistrationExchange ToRegistrationExchange();

}
