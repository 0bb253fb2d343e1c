using Messages;

namespace VatRates;

/// <summary>
/// The cash register a NOP client certificate stands for, read from the certificate's simple name: the organization
/// unit and the cash register code, split by the separator the NOP topics use between them.
/// </summary>
internal sealed class CashRegisterInfo
{
    private CashRegisterInfo(string organizationUnit, string cashRegisterCode)
    {
        OrganizationUnit = organizationUnit;
        CashRegisterCode = cashRegisterCode;
    }

    public string OrganizationUnit { get; }

    public string CashRegisterCode { get; }

    /// <summary>Reads the organization unit and the cash register code from a simple name; false when it holds no two non-empty parts.</summary>
    public static bool A(string simpleName, out CashRegisterInfo info)
    {
        string separator = Strings.IK();
        int index = simpleName.LastIndexOf(separator, StringComparison.Ordinal);
        info = index > 0 && index + separator.Length < simpleName.Length ? new CashRegisterInfo(simpleName[..index], simpleName[(index + separator.Length)..]) : null!;
        return info is not null;
    }
}
