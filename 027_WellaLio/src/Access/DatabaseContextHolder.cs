/*
 * Wraps a settable DatabaseContext so one object can serve both as a storage context and as a
 * source of the context's internal service provider.
 */
using App.RegistrationSync;
using Microsoft.EntityFrameworkCore.Infrastructure;
using WellaLio.Storage.Indexing;
using WellaLio.Storage.Indexing.Domain;

namespace Access;

internal sealed class DatabaseContextHolder : IStorageContext, IInfrastructure<IServiceProvider>, IDisposable
{
    public DatabaseContext DatabaseContext { get; set; }

    /// <summary>
    /// The provider is resolved from the current DatabaseContext on every read, so the property
    /// must be set before this is used.
    /// </summary>
    IServiceProvider IInfrastructure<IServiceProvider>.Instance
        => DatabaseContext.GetService<IServiceProvider>();

    public DatabaseContext GetDatabaseContext()
    {
        return DatabaseContext;
    }

    /// <summary>
    /// The body is empty, so disposing the holder leaves the wrapped DatabaseContext undisposed.
    /// </summary>
    void IDisposable.Dispose()
    {
    }
}
