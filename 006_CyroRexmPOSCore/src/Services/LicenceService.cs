/*
 * Exposes licence reading, activation and extension-request code generation by delegating each
 * call to the licence manager and turning its results into LicenceDto values. Only activation does
 * more than delegate: it publishes a resource-updated event through the base class and then awaits
 * a licence-activated notification.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using FluentValidation;

using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Events;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Services
{
	public sealed class LicenceService : NotificationServiceBase, ILicenceService
	{
		private readonly ILicenceManager licenceManager;


		public LicenceService(IEventAggregator eventAggregator, INotificationService notificationService, ILicenceManager licenceManager) : base(eventAggregator, notificationService)
		{
			this.licenceManager = licenceManager ?? throw new ArgumentNullException(nameof(licenceManager));
		}
		
		
		public async Task<LicenceDto> GetLicence(CancellationToken cancellationToken)
		{
			return LicenceDto.Create(await licenceManager.GetLicence(cancellationToken));
		}

		public async Task<LicenceDto> Activate(ProductLicenceActivation activation, CancellationToken cancellationToken)
		{
			// The DTO is built from the manager's result before any event is raised. If the
			// notification call throws, the caller gets that exception instead of the DTO, even
			// though the event has already been published.
			ProductLicence productLicence = await licenceManager.Activate(activation, cancellationToken);
			LicenceDto licenceDto = LicenceDto.Create(productLicence);

			RaiseResourceUpdatedEvent(productLicence);
			await NotificationService.RaiseAsync(new LicenceActivatedNotificationRequest(productLicence), cancellationToken);

			return licenceDto;
		}

		public Task<string> GenerateExtensionRequestCode(ProductLicenceRequest request, CancellationToken cancellationToken)
		{
			return licenceManager.GenerateExtensionRequestCode(request, cancellationToken);
		}
	}
}
