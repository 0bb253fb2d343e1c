namespace CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

/// <summary>
/// One option of a selection dialog, as the dialog shows it.
/// </summary>
public abstract class SelectOption
{
    protected SelectOption(string title, string? description, bool isPreselected, bool isEnabled)
    {
        Title = title;
        Description = description;
        IsPreselected = isPreselected;
        IsEnabled = isEnabled;
    }

    public string Title { get; }

    public string? Description { get; }

    public bool IsPreselected { get; }

    public bool IsEnabled { get; }
}

/// <summary>
/// An option carrying the value returned when it is selected.
/// </summary>
public sealed class SelectOption<T> : SelectOption
{
    public SelectOption(T value, string title, string? description = null, bool isPreselected = false, bool isEnabled = true)
        : base(title, description, isPreselected, isEnabled)
    {
        Value = value;
    }

    public T Value { get; }
}
