/*
 * Exposes the license manager: reads the current license, activates a license and generates an
 * extension request code, turning manager results into DTOs. Only activation raises an in-process
 * update event and a notification, both after the manager call succeeds. No user or role is
 * checked in this class.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Interfaces.Events;
using CyroRex.Portos.Core.Interfaces.Repositories;

namespace CyroRex.Portos.Core.Services
{
	public sealed class LicenseService : NotificationServiceBase, ILicenseService
	{
		private readonly ILicenseManager licenseManager;

		public LicenseService(IEventAggregator eventAggregator, 
			INotificationService notificationService,
			ILicenseManager licenseManager)
			: base(eventAggregator, notificationService)
		{
			this.licenseManager = licenseManager ?? throw new ArgumentNullException(nameof(licenseManager));
		}

		/// <summary>
		/// The DTO is built from the License part of the manager's result.
		/// </summary>
		public async Task<LicenseDto> GetLicense(CancellationToken cancellationToken)
		{
			var result = await licenseManager.GetLicenseAsync(cancellationToken);
			LicenseDto license = LicenseDto.Create(result.License);
			return license;
		}

		public async Task<LicenseDto> Activate(ProductLicenseActivation activation, CancellationToken cancellationToken)
		{
			CurrentProductLicense result = await licenseManager.ActivateAsync(activation, cancellationToken);
			LicenseDto license = LicenseDto.Create(result.License);

			// The event receives the whole activation result, while the notification request
			// carries only its License.
			RaiseResourceUpdatedEvent(result);
			await NotificationService.RaiseAsync(new LicenseActivatedNotificationRequest(result.License), cancellationToken);

			return license;
		}

		/// <summary>
		/// Passed straight through to the manager; no event or notification is raised.
		/// </summary>
		public Task<string> GenerateExtensionRequestCode(ProductLicenseRequest request, CancellationToken cancellationToken)
		{
			return licenseManager.GenerateExtensionRequestCodeAsync(request, cancellationToken);
		}
	}
}
