namespace Utilities;

internal interface IConnectionMonitor
{
}
