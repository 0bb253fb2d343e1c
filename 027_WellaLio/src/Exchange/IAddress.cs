namespace Exchange;

internal interface IAddress
{
}
