using Ganss.Excel;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.Plus.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Services.Xls.Models;

/// <summary>
/// One row of the VAT sheet: a category and its rate in percent.
/// </summary>
internal sealed class VatXlsRow : IPartialVat
{
    [Column("TRIEDA")]
    public int CategoryNumber { get; set; }

    [Column("SADZBA")]
    public decimal? Rate { get; set; }

    public VatCategory Category => CategoryNumber;

    /// <summary>
    /// Only the rate binds; the category is never written to the model. A blank rate changes
    /// nothing.
    /// </summary>
    public bool BindTo(VatModel model)
    {
        if (model is null) throw new ArgumentNullException(nameof(model));

        if (Rate.HasValue && model.Rate != Rate.Value)
        {
            model.Rate = Rate.Value;
            return true;
        }

        return false;
    }

    public static VatXlsRow FromVat(VatModel vat) => new()
    {
        CategoryNumber = vat.Category,
        Rate = vat.Rate,
    };
}
