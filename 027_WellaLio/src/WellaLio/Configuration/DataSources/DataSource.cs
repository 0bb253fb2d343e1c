/*
 * Abstract base for data sources of a reference type T; subclasses must supply synchronous load
 * and save, and cancellable asynchronous load and save.
 */
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Configuration.DataSources {
    public abstract class DataSource<T> : IDataSource<T>
        where T : class {
        public abstract T Load();
        public abstract void Save(T o);
        public abstract Task<T> LoadAsync(CancellationToken cancellationToken = default);

        public abstract Task SaveAsync(T o, CancellationToken cancellationToken = default);
    }
}
