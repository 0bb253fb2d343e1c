using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Diff;

/// <summary>
///     Provides helper extensions methods for the <see cref="Delta" />.
/// </summary>
public static class ObjectDeltaExtensions
{
    /// <summary>
    ///     Gets the <see cref="DeltaValue{T}" /> value is exists, otherwise <see cref="InvalidOperationException" /> is thrown.
    /// </summary>
    /// <typeparam name="T">The value type.</typeparam>
    /// <returns>The value.</returns>
    public static T RequireValue<T>(this Delta<T> self)
    {
        // A missing new value (for example a deleted member) throws. A present null is returned as
        // null.
        var newValue = self.GetNewValue();
        return newValue == null ? throw new InvalidOperationException("Value is not present.") : newValue.Value;
    }

    /// <summary>
    ///     Gets the <see cref="DeltaValue{T}" /> value is exists and the value is not <c>null</c>, otherwise <see cref="InvalidOperationException" /> is thrown.
    /// </summary>
    /// <typeparam name="T">The added value type.</typeparam>
    /// <returns>The value.</returns>
    [return: NotNull]
    public static T RequireNotNullNewValue<T>(this Delta<T> self) where T : class
    {
        var newValue = self.GetNewValue();
        if (newValue == null)
            throw new InvalidOperationException("Value is not present.");

        // Here a present null throws too, which the NotNull return contract relies on.
        return newValue.Value ?? throw new InvalidOperationException("Value is null.");
    }

    /// <summary>
    ///     Check for the changes for the specified set of members.
    /// </summary>
    /// <param name="members">The set of the changes-checking members.</param>
    /// <typeparam name="TDelta">The delta type.</typeparam>
    public static bool HasAnyChange<TDelta>(this TDelta self, params Func<TDelta, Delta>[] members) where TDelta : Delta
    {
        // Stops at the first changed member, so selectors after it are not evaluated. An empty
        // list returns false.
        foreach (var member in members)
            if (member(self).IsChanged())
                return true;

        return false;
    }
}
