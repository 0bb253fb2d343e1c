using CyroRex.Data;
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Link.Modules.Plus.Models;

/// <summary>
/// A VAT category with a rate that an import may change; the server's Vat is immutable.
/// </summary>
internal sealed class VatModel : IDeepCloneable<VatModel>, IVatInfo
{
    public VatModel(VatCategory category)
    {
        Category = category;
    }

    public VatCategory Category { get; }

    public VatRate Rate { get; set; }

    public static VatModel FromVat(Vat vat)
    {
        if (vat is null) throw new ArgumentNullException(nameof(vat));

        return new VatModel(vat.Category) { Rate = vat.Rate };
    }

    public Vat ToVat() => new(Category, Rate);

    public VatModel DeepClone() => new(Category) { Rate = Rate };

    object IDeepCloneable.DeepClone() => DeepClone();
}
