using Ganss.Excel;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.Plus.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Services.Xls.Models;

/// <summary>
/// One row of the stocks sheet, matched by name.
/// </summary>
internal sealed class StockXlsRow : IPartialStock
{
    [Column("NAZOV")]
    public string Name { get; set; } = "";

    [Column("POPIS")]
    public string? Description { get; set; }

    /// <summary>
    /// The name is copied even when blank, and a blank description leaves the current one. Returns
    /// true when either value changed.
    /// </summary>
    public bool BindTo(Stock model)
    {
        if (model is null) throw new ArgumentNullException(nameof(model));

        var result = false;
        if (model.Name != Name)
        {
            model.Name = Name;
            result = true;
        }

        if (!string.IsNullOrEmpty(Description) && model.Description != Description)
        {
            model.Description = Description;
            result = true;
        }

        return result;
    }

    public static StockXlsRow FromStock(Stock stock) => new()
    {
        Name = stock.Name,
        Description = stock.Description,
    };
}
