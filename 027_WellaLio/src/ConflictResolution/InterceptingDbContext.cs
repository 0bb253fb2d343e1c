/*
 * Gives the save overrides their interceptor, resolved through an InterceptorResolver on first use
 * and cached per context instance.
 */
using Annotations;
using Microsoft.EntityFrameworkCore;
using WellaLio.Storage.Indexing.Services;

// ReSharper disable once CheckNamespace
namespace ConflictResolution;

internal partial class InterceptingDbContext : DbContext
{
    private IDbContextInterceptor? m_saveChangesInterceptor;

    public InterceptingDbContext()
    { }

    public InterceptingDbContext(DbContextOptions options) : base(options)
    { }

    private IDbContextInterceptor? Interceptor
    {
        get
        {
            // ??= caches only a non-null result, so when none resolves, the lookup repeats on each
            // access.
            return m_saveChangesInterceptor ??=
                   this.CreateService<InterceptorResolver>()
                       .Resolve<IDbContextInterceptor>();
        }
    }
}
