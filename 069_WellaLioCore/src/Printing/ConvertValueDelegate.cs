namespace WellaLio.Core.Printing
{
    /// <summary>
    /// Converts printer raw value to specific value.
    /// </summary>
    public delegate T ConvertValueDelegate<out T>(string rawValue);
}
