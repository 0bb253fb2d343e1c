using System;
using System.Collections.Generic;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using Prism.Services.Dialogs;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.Models;

/// <summary>
/// Reads a selection dialog's result from the parameters its view model wrote on closing.
/// </summary>
internal static class SelectionResult
{
    /// <summary>
    /// Selected only when the dialog closed with OK and a selected option is found in the
    /// parameters.
    /// </summary>
    public static ISelectionResult<T> Create<T>(IDialogResult dialogResult)
    {
        if (dialogResult is null) throw new ArgumentNullException(nameof(dialogResult));

        if (dialogResult.Result == ButtonResult.OK
            && dialogResult.Parameters.TryGetSelectedOption<T>(out var option))
        {
            return new SelectionResult<T>(true, option.Value);
        }

        // The default of T may be null even for a non-nullable T, so callers must check IsSelected
        // before reading Value.
        return new SelectionResult<T>(false, default!);
    }
}

internal sealed class SelectionResult<T> : ISelectionResult<T>
{
    public SelectionResult(bool isSelected, T value)
    {
        IsSelected = isSelected;
        Value = value;
    }

    public bool IsSelected { get; }

    public T Value { get; }
}

internal static class MultiSelectionResult
{
    public static IMultiSelectionResult<T> Create<T>(IDialogResult dialogResult)
    {
        if (dialogResult is null) throw new ArgumentNullException(nameof(dialogResult));

        if (dialogResult.Result == ButtonResult.OK
            && dialogResult.Parameters.TryGetSelectedOptions<T>(out var values))
        {
            return new MultiSelectionResult<T>(true, values);
        }

        // An unconfirmed result carries an empty array rather than null, so callers can enumerate
        // Values directly.
        return new MultiSelectionResult<T>(false, Array.Empty<T>());
    }
}

internal sealed class MultiSelectionResult<T> : IMultiSelectionResult<T>
{
    public MultiSelectionResult(bool isConfirmed, IReadOnlyList<T> values)
    {
        IsConfirmed = isConfirmed;
        Values = values;
    }

    public bool IsConfirmed { get; }

    public IReadOnlyList<T> Values { get; }
}

internal sealed class PromptResult
{
    /// <summary>
    /// Private so only Create builds results, keeping Text null for every unconfirmed prompt.
    /// </summary>
    private PromptResult(string? text)
    {
        Text = text;
    }

    /// <summary>
    /// Null when the prompt was not confirmed.
    /// </summary>
    public string? Text { get; }

    public static PromptResult Create(IDialogResult dialogResult)
    {
        if (dialogResult is null) throw new ArgumentNullException(nameof(dialogResult));

        // An OK result without a prompt value also yields null, the same as a cancelled prompt.
        return dialogResult.Result == ButtonResult.OK && dialogResult.Parameters.TryGetPromptValue(out var text)
            ? new PromptResult(text)
            : new PromptResult(null);
    }
}

internal sealed class NumericPromptResult
{
    private NumericPromptResult(decimal? value)
    {
        Value = value;
    }

    /// <summary>
    /// Null when the prompt was not confirmed.
    /// </summary>
    public decimal? Value { get; }

    public static NumericPromptResult Create(IDialogResult dialogResult)
    {
        if (dialogResult is null) throw new ArgumentNullException(nameof(dialogResult));

        // An OK result without a numeric value also yields null, the same as a cancelled prompt.
        return dialogResult.Result == ButtonResult.OK && dialogResult.Parameters.TryGetNumericPromptValue(out var value)
            ? new NumericPromptResult(value)
            : new NumericPromptResult(null);
    }
}
