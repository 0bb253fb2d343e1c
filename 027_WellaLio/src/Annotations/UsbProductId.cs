/*
 * Holds a vendor and product number pair, and builds services from the provider behind an Entity
 * Framework infrastructure accessor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.DependencyInjection;

namespace Annotations
{
	internal record DeviceIdentity(int VendorId, int ProductId);

	internal static class ServiceProviderExtensions
	{
		/// <summary>
		/// TService need not be registered, because ActivatorUtilities fills its constructor
		/// arguments from the provider.
		/// </summary>
		public static TService CreateService<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors)] TService>(this IInfrastructure<IServiceProvider> accessor) => ActivatorUtilities.CreateInstance<TService>(accessor.Instance);
	}
}
