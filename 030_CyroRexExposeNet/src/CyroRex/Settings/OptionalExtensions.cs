namespace CyroRex.Settings;

/// <summary>
/// Maps the value of an Optional, keeping "no value" as it is.
/// </summary>
public static class OptionalExtensions
{
    public static Optional<TResult> Transform<T, TResult>(this Optional<T> self, Func<T, TResult> transform) =>
        self.HasValue ? new Optional<TResult>(true, transform(self.Value)) : default;
}
