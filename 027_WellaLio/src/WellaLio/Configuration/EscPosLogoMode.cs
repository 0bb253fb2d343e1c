/*
 * Logo scaling choices, each mapped by name onto the printing layer's logo mode when settings are
 * bound.
 */
namespace WellaLio.Configuration
{
    public enum EscPosLogoMode
    {
        Normal,
        DoubleWidth,
        DoubleHeight,
        Quadruple
    }
}
