namespace WellaLio;

/// <summary>
/// Definuje mód grafického loga.
/// </summary>
public enum EscPosLogoMode
{
    /// <summary>
    /// Štandardný režim.
    /// </summary>
    Normal,

    /// <summary>
    /// Dvojnásobná šírka.
    /// </summary>
    DoubleWidth,

    /// <summary>
    /// Dvojnásobná výška.
    /// </summary>
    DoubleHeight,

    /// <summary>
    /// Štvornásobná veľkosť.
    /// </summary>
    Quadruple
}
