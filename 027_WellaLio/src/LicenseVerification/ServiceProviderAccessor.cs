/*
 * Adapts a DatabaseContext to IStorageContext and to Entity Framework Core's IInfrastructure, so
 * callers can reach the context or its service provider.
 */
using App.RegistrationSync;
using Microsoft.EntityFrameworkCore.Infrastructure;
using WellaLio.Storage.Indexing;
using WellaLio.Storage.Indexing.Domain;

namespace LicenseVerification
{
    internal sealed class ServiceProviderAccessor : IStorageContext, IInfrastructure<global::System.IServiceProvider>, global::System.IDisposable
    {
        readonly DatabaseContext _context;

        public ServiceProviderAccessor(DatabaseContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Explicit implementation: the provider is resolved from the context on every access, not
        /// cached.
        /// </summary>
        global::System.IServiceProvider IInfrastructure<global::System.IServiceProvider>.Instance => _context.GetService<global::System.IServiceProvider>();

        public DatabaseContext GetDatabaseContext()
        {
            return _context;
        }

        #region IDisposable implementation

        /// <summary>
        /// Disposing does nothing, so the wrapped context stays open.
        /// </summary>
        void global::System.IDisposable.Dispose()
        { }

        #endregion
    }
}
