namespace App.Transport;

internal enum PaddingMode
{
    /// <summary>
    /// Enabled is 0, so a default PaddingMode is Enabled.
    /// </summary>
    Enabled,
    Forever,
    None,
}
