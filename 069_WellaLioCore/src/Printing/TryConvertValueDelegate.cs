namespace WellaLio.Core.Printing
{
    /// <summary>
    /// Try to convert printer raw value to specific <paramref name="value"/>.
    /// </summary>
    public delegate bool TryConvertValueDelegate<T>(string rawValue, out T value);
}
