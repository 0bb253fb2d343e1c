namespace CyroRex.PrismWpfApp.Core.Controls;

/// <summary>
/// An item of a combo box: the value and the text shown for it.
/// </summary>
public class ComboBoxOption<T>
{
    public ComboBoxOption(T value, string label)
    {
        Value = value;
        Label = label;
    }

    public T Value { get; }

    public string Label { get; }

    public override string ToString() => Label;
}

public class ComboBoxOption : ComboBoxOption<string>
{
    public ComboBoxOption(string value, string label) : base(value, label)
    {
    }
}
