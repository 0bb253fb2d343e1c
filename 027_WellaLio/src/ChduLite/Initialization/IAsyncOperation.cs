namespace ChduLite.Initialization;

internal interface IAsyncOperation<T>
{
    Task<Assertions.IResult<T>> ExecuteAsync(CancellationToken cancellationToken);
}
