namespace Conversions;

internal interface IEKasaFilter
{
}
