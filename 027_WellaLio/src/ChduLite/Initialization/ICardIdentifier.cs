namespace ChduLite.Initialization;

internal interface ICardIdentifier
{
}
