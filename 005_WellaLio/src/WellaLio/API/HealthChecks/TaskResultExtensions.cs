namespace WellaLio.API.HealthChecks;

/// <summary>
/// The outcome of an awaited call: its converted value, or the exception it failed with.
/// </summary>
public sealed class TaskResult<T>
{
    private TaskResult(T? value, Exception? error)
    {
        Value = value!;
        Error = error;
    }

    public static TaskResult<T> Success(T value) => new(value, null);

    public static TaskResult<T> Failure(Exception error) => new(default, error);

    public bool IsSuccess => Error is null;

    public T Value { get; }

    public Exception? Error { get; }
}

public static class TaskResultExtensions
{
    /// <summary>
    /// Awaits the call and converts its value; an exception of the call or the conversion becomes the failure.
    /// </summary>
    public static async Task<TaskResult<TResult>> AsResult<T, TResult>(this Task<T> task, Func<T, TResult> selector)
    {
        try
        {
            return TaskResult<TResult>.Success(selector(await task.ConfigureAwait(false)));
        }
        catch (Exception ex)
        {
            return TaskResult<TResult>.Failure(ex);
        }
    }
}
