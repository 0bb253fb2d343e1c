namespace Conversions;

internal interface IFontProvider
{
}
