using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Primitives;

namespace Annotations;

/// <summary>
/// The attributes of a distinguished name (a certificate subject), grouped by their OID; an attribute that stands
/// several times keeps every value in the order the name gives them.
/// </summary>
internal sealed class CertificateClaims
{
    private readonly Dictionary<string, List<string>> claims = new(StringComparer.Ordinal);

    private CertificateClaims(X500DistinguishedName name)
    {
        foreach (X500RelativeDistinguishedName part in name.EnumerateRelativeDistinguishedNames())
        {
            if (part.HasMultipleElements || part.GetSingleElementValue() is not { } value)
                continue;

            string oid = part.GetSingleElementType().Value!;
            if (!claims.TryGetValue(oid, out List<string>? values))
                claims.Add(oid, values = new List<string>(1));

            values.Add(value);
        }
    }

    /// <summary>
    /// Parses a distinguished name in its text form.
    /// </summary>
    public static CertificateClaims b(string name) => new(new X500DistinguishedName(name));

    /// <summary>
    /// Gets the values of the attribute with the OID.
    /// </summary>
    public bool A(Oid oid, out StringValues values)
    {
        if (oid.Value is { } key && claims.TryGetValue(key, out List<string>? found))
        {
            values = new StringValues(found.ToArray());
            return true;
        }

        values = StringValues.Empty;
        return false;
    }
}
