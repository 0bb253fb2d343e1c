/*
 * Combines several share-command interceptors into one that calls each of them in list order.
 * Every hook takes a snapshot of the list under a lock and then awaits the interceptors outside
 * it, so Add, Insert or Clear during a call only affect later calls. URL rewriting is chained,
 * with each interceptor seeing the previous output. Authentication error handling stops at the
 * first interceptor that reports the error handled.
 */
using System.Collections;
using System.Collections.Generic;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net.Client.Commands.Share;

public sealed class ShareCommandInterceptors : IEnumerable<IShareCommandInterceptor>, IShareCommandInterceptor
{
    /// <summary>
    /// Copies the given sequence, so the caller's collection is not shared.
    /// </summary>
    internal ShareCommandInterceptors(IEnumerable<IShareCommandInterceptor> interceptors)
    {
        Interceptors = new List<IShareCommandInterceptor>(interceptors);
    }


    /// <summary>
    /// Also serves as the lock object for every read and write of the list.
    /// </summary>
    private IList<IShareCommandInterceptor> Interceptors { get; }


    public async Task<InvalidatableValue<Uri>> ClientCreatingAsync(Uri uri, ClientCreatingInterceptorContext context, CancellationToken cancellationToken = default)
    {
        IReadOnlyList<IShareCommandInterceptor> interceptors;

        lock (Interceptors)
            interceptors = Interceptors.ToList();

        // With no interceptors, the method returns a value that wraps the original URL.
        InvalidatableValue<Uri> result = new InvalidatableValue<Uri>(uri, false);

        foreach (var interceptor in interceptors)
        {
            InvalidatableValue<Uri> invalidatableValue
                = await interceptor.ClientCreatingAsync(
                    result.Value,
                    context,
                    cancellationToken).ConfigureAwait(false);

            // Each interceptor gets the previous result's URL. Once an earlier value can be
            // invalidated, the returned value is invalidated when it or the new one is.
            if (result.IsInvalidatable)
            {
                var combined = new InvalidatableValue<Uri>(invalidatableValue.Value);
                result.OnInvalidated((_, _) => combined.Invalidate());
                invalidatableValue.OnInvalidated((_, _) => combined.Invalidate());
                invalidatableValue = combined;
            }

            // Example: with interceptors A then B, B receives A's URL and the method returns B's
            // value, combined with A's if A's could be invalidated.
            result = invalidatableValue;
        }

        return result;
    }

    public void ClientStateChanged(ClientStateChangedInterceptorContext context)
    {
        IReadOnlyList<IShareCommandInterceptor> interceptors;

        lock (Interceptors)
            interceptors = Interceptors.ToList();

        foreach (var interceptor in interceptors)
            interceptor.ClientStateChanged(context);
    }

    public async Task<HandleErrorResult> OnAuthenticationErrorAsync(Exception exception, AuthenticationErrorInterceptorContext context, CancellationToken cancellationToken = default)
    {
        IReadOnlyList<IShareCommandInterceptor> interceptors;

        lock (Interceptors)
            interceptors = Interceptors.ToList();

        // Kept only to remember the first exception as the original one.
        var value = HandleErrorResult.Unhandled(exception);

        foreach (var interceptor in interceptors)
        {
            HandleErrorResult result = await interceptor.OnAuthenticationErrorAsync(exception, context, cancellationToken).ConfigureAwait(false);

            if (result.IsHandled)
            {
                // Once one interceptor handles the error, later interceptors are not called.
                return result;
            }

            // An unhandled result may carry a different exception, which the next interceptor
            // receives.
            exception = result.Exception;
        }

        // If none handles it, the unhandled result keeps the first exception as the original and
        // carries the last swapped one.
        return HandleErrorResult.Unhandled(value.OriginalException, exception);
    }


    public void Add(IShareCommandInterceptor interceptor)
    {
        Guard.IsNotNull(interceptor);

        lock (Interceptors)
            Interceptors.Add(interceptor);
    }

    /// <summary>
    /// The index follows List insert rules, so a value outside zero to Count throws.
    /// </summary>
    public void Insert(int index, IShareCommandInterceptor interceptor)
    {
        Guard.IsNotNull(interceptor);

        lock (Interceptors)
            Interceptors.Insert(index, interceptor);
    }

    public void Clear()
    {
        lock (Interceptors)
            Interceptors.Clear();
    }

    public IEnumerator<IShareCommandInterceptor> GetEnumerator()
    {
        lock (Interceptors)
            return Interceptors.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
        => GetEnumerator();
}
