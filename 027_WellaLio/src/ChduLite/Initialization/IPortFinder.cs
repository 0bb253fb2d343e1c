namespace ChduLite.Initialization;

internal interface IPortFinder
{
}
