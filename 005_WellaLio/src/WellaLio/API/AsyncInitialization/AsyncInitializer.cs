using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.API.AsyncInitialization
{
    /// <summary>
    /// Runs every registered <see cref="IAsyncInitializer"/> in registration order, once, before the
    /// host starts (see <c>InitAsync</c>).
    /// </summary>
    public sealed class AsyncInitializer
    {
        private readonly IEnumerable<IAsyncInitializer> _initializers;

        public AsyncInitializer(IEnumerable<IAsyncInitializer> initializers)
        {
            _initializers = initializers ?? throw new ArgumentNullException(nameof(initializers));
        }

        public async Task InitializeAsync(CancellationToken cancellationToken = default)
        {
            foreach (var initializer in _initializers)
            {
                await initializer.InitializeAsync(cancellationToken).ConfigureAwait(false);
            }
        }
    }
}
