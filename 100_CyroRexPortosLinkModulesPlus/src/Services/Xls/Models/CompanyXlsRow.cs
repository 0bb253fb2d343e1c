using Ganss.Excel;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.Plus.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Services.Xls.Models;

/// <summary>
/// One row of the business partners sheet, matched by the company registration number.
/// </summary>
internal sealed class CompanyXlsRow : IPartialCompany
{
    [Column("ICO")]
    public string CRN { get; set; } = "";

    [Column("NAZOV")]
    public string? Name { get; set; }

    [Column("ICDPH")]
    public string? VatId { get; set; }

    [Column("DIC")]
    public string? TaxId { get; set; }

    [Column("PLATCA_DPH")]
    public bool? IsTaxPayer { get; set; }

    [Column("AKTIVNY")]
    public bool? IsActive { get; set; }

    /// <summary>
    /// CRN is copied even when empty. The texts change only when non-empty, so a blank cell never
    /// clears a value. The flags change whenever the cell has a value, so an explicit false does
    /// overwrite. Returns true when anything changed.
    /// </summary>
    public bool BindTo(Company model)
    {
        if (model is null) throw new ArgumentNullException(nameof(model));

        var result = false;
        if (model.CRN != CRN)
        {
            model.CRN = CRN;
            result = true;
        }

        if (!string.IsNullOrEmpty(Name) && model.Name != Name)
        {
            model.Name = Name;
            result = true;
        }

        if (!string.IsNullOrEmpty(VatId) && model.VatId != VatId)
        {
            model.VatId = VatId;
            result = true;
        }

        if (!string.IsNullOrEmpty(TaxId) && model.TaxId != TaxId)
        {
            model.TaxId = TaxId;
            result = true;
        }

        if (IsTaxPayer.HasValue && model.IsTaxPayer != IsTaxPayer.Value)
        {
            model.IsTaxPayer = IsTaxPayer.Value;
            result = true;
        }

        if (IsActive.HasValue && model.IsActive != IsActive.Value)
        {
            model.IsActive = IsActive.Value;
            result = true;
        }

        return result;
    }

    /// <summary>
    /// The row carries every bound value, so binding it back to the same company returns false.
    /// </summary>
    public static CompanyXlsRow FromCompany(Company company) => new()
    {
        CRN = company.CRN,
        Name = company.Name,
        VatId = company.VatId,
        TaxId = company.TaxId,
        IsTaxPayer = company.IsTaxPayer,
        IsActive = company.IsActive,
    };
}
