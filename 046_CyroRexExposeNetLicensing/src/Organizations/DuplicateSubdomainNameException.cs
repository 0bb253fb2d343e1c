/*
 * Exception that can carry a subdomain name. The public constructors all funnel into the
 * three-argument one, and the name survives serialization through GetObjectData and the protected
 * constructor.
 */
using System;
using System.Runtime.Serialization;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net.Licensing.Organizations;

[Serializable]
public class DuplicateSubdomainNameException: Exception
{
    public DuplicateSubdomainNameException()
        : base() { }

    public DuplicateSubdomainNameException(string? message)
        : this(message, subdomainName: null) { }

    public DuplicateSubdomainNameException(string? message, string? subdomainName)
        : this(message, subdomainName, null) { }

    public DuplicateSubdomainNameException(string? message, Exception? innerException)
        : this(message, subdomainName: null, innerException) { }

    public DuplicateSubdomainNameException(string? message, string? subdomainName, Exception? innerException)
        : base(message, innerException) {
        SubdomainName = subdomainName;
    }

    protected DuplicateSubdomainNameException(SerializationInfo info, StreamingContext context) 
        : base(info, context) {
        Guard.IsNotNull(info);

        // The name is written only when it is non-null, so it is found by scanning the entries.
        // Reading it directly would throw when the entry is absent.
        foreach (var entry in info) {
            if (entry.Name == nameof(SubdomainName)) {
                SubdomainName = (string?)entry.Value;
                break;
            }
        }
    }

    public string? SubdomainName { get; }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);

        if (SubdomainName is not null) {
            info.AddValue(nameof(SubdomainName), SubdomainName);
        }
    }
}
