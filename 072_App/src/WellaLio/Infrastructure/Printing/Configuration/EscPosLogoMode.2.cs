/*
 * Four logo modes; Normal has value zero, so it is the default.
 */
namespace WellaLio.Infrastructure.Printing.Configuration;

public enum EscPosLogoMode
{
    Normal,
    DoubleWidth,
    DoubleHeight,
    Quadruple,
}
