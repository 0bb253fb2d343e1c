using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Configuration.DataSources
{
    /// <summary>
    /// Abstraktná trieda sémantiky pre načítavanie a ukladanie <see cref="T"/> objektov do/z perzistentného úložiska.
    /// </summary>
    /// <typeparam name="T">Typ objektu.</typeparam>
    public abstract class DataSource<T> : IDataSource<T> where T : class
    {
        #region Methods

        /// <inheritdoc />
        public abstract T Load();

        /// <inheritdoc />
        public abstract void Save(T o);

        /// <inheritdoc />
        public abstract Task<T> LoadAsync(CancellationToken cancellationToken = default(CancellationToken));

        /// <inheritdoc />
        public abstract Task SaveAsync(T o, CancellationToken cancellationToken = default(CancellationToken));

        #endregion
    }
}
