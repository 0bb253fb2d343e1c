namespace ChduLite.Initialization;

internal interface IAsyncOperation<T>
{
}
