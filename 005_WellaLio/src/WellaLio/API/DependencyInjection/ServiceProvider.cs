using System;
using Microsoft.Extensions.DependencyInjection;

namespace WellaLio.API.DependencyInjection
{
    /// <summary>
    /// Resolves the service from the container when asked, so a consumer can defer the resolution.
    /// </summary>
    public sealed class ServiceProvider<TService> : IServiceProvider<TService>
        where TService : notnull
    {
        private readonly IServiceProvider _serviceProvider;

        public ServiceProvider(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public TService GetService() => _serviceProvider.GetRequiredService<TService>();
    }
}
