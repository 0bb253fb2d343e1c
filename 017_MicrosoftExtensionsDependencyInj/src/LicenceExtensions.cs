/*
 * Wires licensing into the application. AddLicence binds LicenceOptions from a caller-supplied
 * delegate with data-annotation validation and registers the licence services as singletons, and
 * UseLicence inserts LicenceMiddleware into the request pipeline. The factory methods read the
 * options only when a service is first resolved, so AddLicence must run before the container is
 * built and before UseLicence's middleware is created.
 */
using System;
using System.Net.Http;
using System.Security;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using CyroRex.mPOS.API.Infrastructure.Extensions;
using CyroRex.mPOS.Core;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Fiscals;
using CyroRex.mPOS.Licence;
using CyroRex.mPOS.Licence.FileLicenceProvider;
using CyroRex.mPOS.Licence.Services;

namespace Microsoft.Extensions.DependencyInjection
{
	public static class LicenceExtensions
	{
		public static void UseLicence(this IApplicationBuilder builder)
		{
			builder.UseMiddleware<LicenceMiddleware>();
		}

		public static void AddLicence(this IServiceCollection services, Action<LicenceOptions> configure)
		{
			// A null delegate fails at registration time instead of when the options are first
			// read.
			if (configure == null)
				throw new ArgumentNullException(nameof(configure));

			services
				.AddOptions<LicenceOptions>()
				.Configure(configure)
				.ValidateDataAnnotations();

			services.AddSingleton<ILicenceProvider>(CreateLicenceProvider);
			// ICertificateIdProvider and ICertificateIdManager both resolve to the same
			// CertificateIdManager object from the options, so the two interfaces share one
			// instance.
			services.AddSingleton(CreateCertificateIdProvider);
			services.AddSingleton(CreateCertificateIdManager);
			services.AddSingleton<ILicenceManager, LicenceManager>();
			services.AddSingleton<ILicencableFiscalsProvider, LicencableFiscalsProvider>();
		}

		private static ICertificateIdProvider CreateCertificateIdProvider(IServiceProvider provider)
		{
			LicenceOptions options = provider.GetRequiredService<IOptions<LicenceOptions>>().Value;
			return options.CertificateIdManager;
		}

		private static ICertificateIdManager CreateCertificateIdManager(IServiceProvider provider)
		{
			LicenceOptions options = provider.GetRequiredService<IOptions<LicenceOptions>>().Value;
			return options.CertificateIdManager;
		}

		private static ILicenceProvider CreateLicenceProvider(IServiceProvider serviceProvider)
		{
			LicenceOptions options = serviceProvider.GetRequiredService<IOptions<LicenceOptions>>().Value;
			// Reading Value runs the Required checks, so a missing path, secret or manager throws
			// here when ILicenceProvider is first resolved.
			return new FileLicenceProvider(options.LicenceFilePath, options.LicenceSecret);
		}
	}
}
