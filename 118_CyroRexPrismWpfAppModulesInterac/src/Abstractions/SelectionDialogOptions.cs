using System.Collections.Generic;
using System.Linq;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

/// <summary>
/// The selection dialog's options as its view model reads them, whatever the value type.
/// </summary>
public abstract class SelectionDialogOptions
{
    /// <summary>
    /// Non-generic base so the dialog's view model can read the options without knowing the value
    /// type.
    /// </summary>
    protected SelectionDialogOptions(string title, string? confirmationActionName, string? cancelActionName)
    {
        Title = title;
        ConfirmationActionName = confirmationActionName;
        CancelActionName = cancelActionName;
    }

    public string Title { get; }

    public string? ConfirmationActionName { get; }

    public string? CancelActionName { get; }

    public abstract IReadOnlyList<SelectOption> Options { get; }
}

public sealed class SelectionDialogOptions<T> : SelectionDialogOptions
{
    public SelectionDialogOptions(string title, IEnumerable<SelectOption<T>> options, string? confirmationActionName = null, string? cancelActionName = null)
        : base(title, confirmationActionName, cancelActionName)
    {
        // Copied into a list once: a lazy sequence is run here, later changes to the source are
        // not seen, and null options throw.
        Options = options.ToList();
    }

    /// <summary>
    /// A List of SelectOption of T serves as a read-only list of the base SelectOption because
    /// IReadOnlyList is covariant.
    /// </summary>
    public override IReadOnlyList<SelectOption> Options { get; }
}

public interface IMultiSelectionDialogOptions
{
    string Title { get; }

    string? ConfirmationActionName { get; }

    string? CancelActionName { get; }

    int? MaxSelectedOptionsCount { get; }

    int MinSelectedOptionsCount { get; }

    bool IsReorderEnabled { get; }

    IReadOnlyList<SelectOption> Options { get; }
}

public sealed class MultiSelectionDialogOptions<T> : IMultiSelectionDialogOptions
{
    /// <summary>
    /// Unless set through initializers, the minimum count is zero, no maximum is given and
    /// reordering is off.
    /// </summary>
    public MultiSelectionDialogOptions(string title, IEnumerable<SelectOption<T>> options, string? confirmationActionName = null, string? cancelActionName = null)
    {
        Title = title;
        Options = options.ToList();
        ConfirmationActionName = confirmationActionName;
        CancelActionName = cancelActionName;
    }

    public string Title { get; }

    public string? ConfirmationActionName { get; }

    public string? CancelActionName { get; }

    public int? MaxSelectedOptionsCount { get; init; }

    public int MinSelectedOptionsCount { get; init; }

    public bool IsReorderEnabled { get; init; }

    public IReadOnlyList<SelectOption> Options { get; }
}

public interface ISelectionResult<T>
{
    /// <summary>
    /// False when the dialog was dismissed or nothing was selected.
    /// </summary>
    bool IsSelected { get; }

    /// <summary>
    /// Holds the default of T when IsSelected is false.
    /// </summary>
    T Value { get; }
}

public interface IMultiSelectionResult<T>
{
    bool IsConfirmed { get; }

    /// <summary>
    /// The selected values in the dialog's order; empty when the dialog was dismissed.
    /// </summary>
    IReadOnlyList<T> Values { get; }
}
