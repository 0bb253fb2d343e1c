using System.ComponentModel.DataAnnotations;
namespace WellaLio.API.Validators;

/// <summary>
/// 16- : bežná pokladňa
/// 17- : garleLia klient
/// </summary>
public sealed class CashRegisterCodeAttribute : RegularExpressionAttribute
{
    /// <summary>
    /// Only 16 or 17 ASCII digits pass; no separators, signs or whitespace.
    /// </summary>
    public CashRegisterCodeAttribute() : base("^[0-9]{16,17}$")
    {
    }
}
