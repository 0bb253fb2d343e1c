/*
 * Factory whose context is assigned through a property after construction. The context must be set
 * before Create or Instance is used, because Create returns null until then. Dispose does nothing
 * and leaves the context to its owner.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;

using WellaLio.Storage.Indexing.Domain;

using System;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed class InjectableDatabaseContextFactory : IDatabaseContextFactory, IInfrastructure<IServiceProvider>, IDisposable
    {
        /// <summary>
        /// Can be replaced at any time, and later Create calls return the new context.
        /// </summary>
        public DatabaseContext DatabaseContext { get; set; }


        #region IInfrastructure<IServiceProvider>

        IServiceProvider IInfrastructure<IServiceProvider>.Instance => this.DatabaseContext.GetService<IServiceProvider>();

        #endregion IInfrastructure<IServiceProvider>


        public DatabaseContext Create()
        {
            return this.DatabaseContext;
        }


        #region IDisposable

        void IDisposable.Dispose()
        {
        }

        #endregion IDisposable
    }
}
