namespace CyroRex.PrismWpfApp.Core.Converters;

/// <summary>
/// Collapsed frees the element's layout space; Hidden keeps it reserved.
/// </summary>
public enum BooleanVisibilityConversionMode
{
    VisibleOnTrueCollapsedOnFalse,
    VisibleOnTrueHiddenOnFalse,
    VisibleOnFalseCollapsedOnTrue,
    VisibleOnFalseHiddenOnTrue,
}
