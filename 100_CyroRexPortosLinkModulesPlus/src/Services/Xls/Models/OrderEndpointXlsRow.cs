using Ganss.Excel;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.Plus.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Services.Xls.Models;

/// <summary>
/// One row of the order endpoints (printers) sheet, matched by name.
/// </summary>
internal sealed class OrderEndpointXlsRow : IPartialOrderEndpoint
{
    [Column("NAZOV")]
    public string Name { get; set; } = "";

    [Column("ADRESA")]
    public string? Address { get; set; }

    [Column("TYP")]
    public string? Type { get; set; }

    [Column("AKTIVNY")]
    public bool? IsActive { get; set; }

    /// <summary>
    /// The name is copied even when blank. Address and type change only when non-empty, and
    /// IsActive only when the cell has a value, so blank cells never clear anything. Returns true
    /// when any value changed.
    /// </summary>
    public bool BindTo(OrderEndpoint model)
    {
        if (model is null) throw new ArgumentNullException(nameof(model));

        var result = false;
        if (model.Name != Name)
        {
            model.Name = Name;
            result = true;
        }

        if (!string.IsNullOrEmpty(Address) && model.Address != Address)
        {
            model.Address = Address;
            result = true;
        }

        if (!string.IsNullOrEmpty(Type) && model.Type != Type)
        {
            model.Type = Type;
            result = true;
        }

        if (IsActive.HasValue && model.IsActive != IsActive.Value)
        {
            model.IsActive = IsActive.Value;
            result = true;
        }

        return result;
    }

    public static OrderEndpointXlsRow FromOrderEndpoint(OrderEndpoint orderEndpoint) => new()
    {
        Name = orderEndpoint.Name,
        Address = orderEndpoint.Address,
        Type = orderEndpoint.Type,
        IsActive = orderEndpoint.IsActive,
    };
}
