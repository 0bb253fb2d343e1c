/*
 * Overrides both save methods so a single resolved interceptor sees each save start, complete or
 * fail, and on failure can decide which exception leaves the method. Each path reads the tracked
 * entries, raises the starting event, runs the base save, raises the completed event and returns
 * the row count. Any exception from those steps, including one thrown by the interceptor itself,
 * goes to the failure handler.
 */
using Access;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Internal;
using Microsoft.EntityFrameworkCore.Update;

// ReSharper disable once CheckNamespace
namespace ConflictResolution;

internal partial class InterceptingDbContext : DbContext
{
    #region SaveChangesInterceptors

    #region SaveChanges

    /// <inheritdoc />
    public override int SaveChanges(bool acceptAllChangesOnSuccess)
    {
        // Cast is deferred, so the entries are read when an event reads them, not here.
        var entities = this.GetDependencies().StateManager.Entries.Cast<IUpdateEntry>();

        // Read once so every event of this save goes to the same interceptor, which may be null.
        var interceptor = Interceptor;

        try
        {
            interceptor?.SaveChangesStarting(new SavingChangesEventData(this, entities, acceptAllChangesOnSuccess));

            var result = base.SaveChanges(acceptAllChangesOnSuccess);

            interceptor?.SaveChangesCompleted(new SavedChangesEventData(this, entities, acceptAllChangesOnSuccess, result));

            return result;
        }
        catch (Exception ex)
        {
            var interceptionResult = default(InterceptionResult<Exception>);

            var faultArgs = new SaveFailedEventData(this, entities, acceptAllChangesOnSuccess, ex);

            // With no interceptor the result stays default, whose HasResult is false.
            interceptionResult = interceptor?.SaveChangesFailed(faultArgs, interceptionResult) ?? default;

            var actual = faultArgs.Exception;

            // A result wins: a non-null one is thrown, and a null one falls through to rethrow the
            // first exception. Without a result, an exception the handler put in faultArgs, say a
            // wrapper around ex, is thrown instead; otherwise throw; keeps ex with its stack
            // trace.
            if (interceptionResult.HasResult)
            {
                if (interceptionResult.Result is { } original)
                    throw original;
            }
            else if (null != actual && !ReferenceEquals(actual, ex))
                throw faultArgs.Exception;

            throw;
        }
    }

    #endregion

    /// <inheritdoc />
    public override async Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
    {
        var entities = this.GetDependencies().StateManager.Entries.Cast<IUpdateEntry>();

        var interceptor = Interceptor;

        try
        {
            var synchronization = interceptor?.SaveChangesStartingAsync(new SavingChangesEventData(this, entities, acceptAllChangesOnSuccess), cancellationToken);
            // No interceptor leaves synchronization null, so there is nothing to await.
            if (synchronization is not null)
                await synchronization.ConfigureAwait(false);

            var result = await base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken).ConfigureAwait(false);

            synchronization = interceptor?.SaveChangesCompletedAsync(new SavedChangesEventData(this, entities, acceptAllChangesOnSuccess, result), cancellationToken);
            if (synchronization is not null)
                await synchronization.ConfigureAwait(false);

            return result;
        }
        catch (Exception ex)
        {
            var interceptionResult = default(InterceptionResult<Exception>);

            var faultArgs = new SaveFailedEventData(this, entities, acceptAllChangesOnSuccess, ex);

            interceptionResult = interceptor is not null
                                    ? await interceptor.SaveChangesFailedAsync(faultArgs, interceptionResult, default).ConfigureAwait(false)
                                    : default;

            var actual = faultArgs.Exception;

            if (interceptionResult.HasResult)
            {
                if (interceptionResult.Result is { } original)
                    throw original;
            }
            else if (null != actual && !ReferenceEquals(actual, ex))
                throw faultArgs.Exception;

            throw;
        }
    }

    #endregion
}
