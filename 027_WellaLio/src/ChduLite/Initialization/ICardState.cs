namespace ChduLite.Initialization;

internal interface ICardState
{
}
