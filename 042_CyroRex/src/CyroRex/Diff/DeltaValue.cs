/*
 * Pairs a value with a type: DeltaValue<T> records typeof(T), the declared type rather than the
 * runtime type, and hides Value with a typed copy. Conversions reuse an instance already of the
 * target type and otherwise cast Value, which throws InvalidCastException when Value is not a T.
 */
namespace CyroRex.Diff;

public class DeltaValue
{
    public DeltaValue(object? value, Type? valueType)
    {
        Value = value;
        ValueType = valueType;
    }

    public object? Value { get; }
    public Type? ValueType { get; }

    public static DeltaValue<T> Create<T>(T obj) => new DeltaValue<T>(obj);

    internal DeltaValue<T> ToDeltaValue<T>() => this as DeltaValue<T> ?? new DeltaValue<T>((T?)Value);
}

public sealed class DeltaValue<T> : DeltaValue
{
    public DeltaValue(T? value)
        : base(value, typeof(T))
    {
        Value = value;
    }

    public new T? Value { get; }

    public static readonly DeltaValue<T> Default = new(default);

    public static implicit operator DeltaValue<T>(T value)
        => ToDeltaValue(value);

    internal static DeltaValue<T> ToDeltaValue(T? value)
    {
        // A T that is itself a DeltaValue is returned or converted instead of being wrapped a
        // second time.
        return value switch
        {
            DeltaValue<T> deltaValue => deltaValue,
            DeltaValue other => other.ToDeltaValue<T>(),
            _ => new DeltaValue<T>(value)
        };
    }
}
