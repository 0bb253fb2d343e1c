/*
 * Factory that always hands out the one DatabaseContext it was built with. Its Dispose does
 * nothing, so the caller that supplied the context owns its lifetime. The service provider it
 * exposes is the context's own.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;

using WellaLio.Storage.Indexing.Domain;

using System;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed class DatabaseContextFactory : IDatabaseContextFactory, IInfrastructure<IServiceProvider>, IDisposable
    {
        private readonly DatabaseContext databaseContext;


        /// <summary>
        /// The argument is not checked for null.
        /// </summary>
        public DatabaseContextFactory(DatabaseContext databaseContext)
        {
            this.databaseContext = databaseContext;
        }


        #region IInfrastructure<IServiceProvider>

        IServiceProvider IInfrastructure<IServiceProvider>.Instance => this.databaseContext.GetService<IServiceProvider>();

        #endregion IInfrastructure<IServiceProvider>


        public DatabaseContext Create()
        {
            return this.databaseContext;
        }


        #region IDisposable

        void IDisposable.Dispose()
        {
        }

        #endregion IDisposable
    }
}
