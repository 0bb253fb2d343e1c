/*
 * Bindable filter that holds an optional search text and an optional Plu type. Setting either
 * value raises a change notification. BindTo copies the values onto a PluQueryFilter before a
 * query runs.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using static CyroRex.NData.Extensions.QueryModelFilterOperationExtensions;
using BindableBase = Prism.Mvvm.BindableBase;

namespace CyroRex.Portos.Link.Modules.Interactivity.Dialogs.PluSelect;

/// <summary>
/// Implementation of <see cref="IPlusFilter"/> which operates on
/// <see cref="Plu"/> models.
/// </summary>
internal sealed class PlusFilter : BindableBase, IPlusFilter
{
    [AllowNull] private string search;
    private PluType? type;

    [AllowNull]
    public string Search
    {
        get => search;
        set => SetProperty(ref search, value);
    }

    public PluType? Type
    {
        get => type;
        set => SetProperty(ref type, value);
    }

    public void BindTo(PluQueryFilter filter)
    {
        if (filter is null) throw new ArgumentNullException(nameof(filter));

        var search = Search;

        // An empty or whitespace-only search adds no search condition.
        if (!string.IsNullOrWhiteSpace(search))
        {
            filter.Search.Value = search;
        }

        var type = Type;

        // A null type leaves the query unrestricted by type.
        if (type is not null)
        {
            filter.Type.Equal(type.Value);
        }
    }

    /// <summary>
    /// Each assignment raises its own change notification when the value differs.
    /// </summary>
    public void ResetAll()
    {
        Search = null;
        Type = null;
    }

    /// <summary>
    /// The hash depends only on the two values; PluSelectDialogViewModel uses it to detect whether
    /// the query changed.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(search, type);
}
