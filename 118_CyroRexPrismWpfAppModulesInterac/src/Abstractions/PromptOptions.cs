namespace CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

/// <summary>
/// Returns the error message for an invalid value, or null/empty for a valid one.
/// </summary>
public delegate string? PromptValueValidator(string? value);

/// <summary>
/// Shared by the text and numeric prompts; prefix, postfix and captions are optional and set
/// through initializers.
/// </summary>
public abstract class PromptOptionsBase
{
    protected PromptOptionsBase(string title, string message)
    {
        Title = title;
        Message = message;
    }

    public string Title { get; }

    public string Message { get; }

    public string? ValuePrefix { get; init; }

    public string? ValuePostfix { get; init; }

    public string? ConfirmationActionName { get; init; }

    public string? CancelActionName { get; init; }
}

public sealed class PromptOptions : PromptOptionsBase
{
    /// <summary>
    /// Both the initial value and the validator may be null.
    /// </summary>
    public PromptOptions(string title, string message, string? initialValue = null, PromptValueValidator? valueValidator = null)
        : base(title, message)
    {
        InitialValue = initialValue;
        ValueValidator = valueValidator;
    }

    public string? InitialValue { get; }

    public PromptValueValidator? ValueValidator { get; }
}

public sealed class NumericPromptOptions : PromptOptionsBase
{
    /// <summary>
    /// A null min or max sets no bound here; the initial value defaults to zero and is not checked
    /// against the bounds.
    /// </summary>
    public NumericPromptOptions(string title, string message, decimal initialValue = 0, decimal? minValue = null, decimal? maxValue = null, int? maxScale = null)
        : base(title, message)
    {
        InitialValue = initialValue;
        MinValue = minValue;
        MaxValue = maxValue;
        MaxScale = maxScale;
    }

    public decimal InitialValue { get; }

    public decimal? MinValue { get; }

    public decimal? MaxValue { get; }

    /// <summary>
    /// Most decimal places allowed; null means 4.
    /// </summary>
    public int? MaxScale { get; }
}
