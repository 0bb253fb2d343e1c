using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using WellaLio.API.AsyncInitialization;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// Registers the initializers that <see cref="AsyncInitializationHostExtensions.InitAsync"/> runs
    /// before the host starts.
    /// </summary>
    public static class AsyncInitializationServiceCollectionExtensions
    {
        public static IServiceCollection AddAsyncInitialization(this IServiceCollection services)
        {
            services.TryAddTransient<AsyncInitializer>();
            return services;
        }

        /// <summary>
        /// The initializer is resolved as <typeparamref name="TInitializer"/>, so one registered as a
        /// singleton is the same instance that runs.
        /// </summary>
        public static IServiceCollection AddAsyncInitializer<TInitializer>(this IServiceCollection services)
            where TInitializer : class, IAsyncInitializer
        {
            services.AddAsyncInitialization();
            services.AddTransient<IAsyncInitializer>(serviceProvider => serviceProvider.GetRequiredService<TInitializer>());
            return services;
        }
    }

    public static class AsyncInitializationHostExtensions
    {
        /// <summary>
        /// Runs the registered async initializers; call it after the host is built and before it starts.
        /// </summary>
        public static async Task InitAsync(this IHost host, CancellationToken cancellationToken = default)
        {
            if (host == null)
                throw new ArgumentNullException(nameof(host));

            using var scope = host.Services.CreateScope();
            var initializer = scope.ServiceProvider.GetRequiredService<AsyncInitializer>();
            await initializer.InitializeAsync(cancellationToken).ConfigureAwait(false);
        }
    }
}
