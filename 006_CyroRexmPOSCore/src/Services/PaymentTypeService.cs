/*
 * Checks the caller's rights, validates input and forwards payment type operations to the payment
 * type repository, where each item is identified by a byte number. Reads require an authenticated
 * principal, and writes require a create, update or delete role. Every successful write publishes
 * a ResourceChangedEvent and then awaits a notification under the "paymentTypes" resource name.
 * Repository duplicate-key exceptions become validation exceptions.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Data.Exceptions;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Events;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Events;
using CyroRex.Validation.Extensions;

namespace CyroRex.mPOS.Core.Services
{
	public sealed class PaymentTypeService : NotificationServiceBase, IPaymentTypeService
	{
		private readonly IPaymentTypeRepository paymentTypes;

		public PaymentTypeService(IEventAggregator eventAggregator, INotificationService notificationService, IPaymentTypeRepository paymentTypeRepository) : base(eventAggregator, notificationService)
		{
			paymentTypes = paymentTypeRepository ?? throw new ArgumentNullException(nameof(paymentTypeRepository));
		}


		/// <summary>
		/// Hands out the repository as a queryable. Authentication is checked once here and not
		/// again when the query is executed.
		/// </summary>
		public IQueryable<PaymentType> GetAll(PortosPrincipal user)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireAuthentication();

			return paymentTypes;
		}

		public Task<PaymentType[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireAuthentication();

			return paymentTypes.GetAll(cancellationToken);
		}

		public Task<IQueryResult<PaymentType>> GetAll(PortosPrincipal user, PaymentTypeQuery query, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireAuthentication();

			return paymentTypes.GetAll(query, cancellationToken);
		}

		public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireAuthentication();

			return paymentTypes.Count(cancellationToken);
		}

		public Task<long> Count(PortosPrincipal user, PaymentTypeQueryFilter filter, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireAuthentication();

			return paymentTypes.Count(filter, cancellationToken);
		}

		/// <summary>
		/// Any byte value from 0 to 255 is passed through unchecked, and what happens for a number
		/// with no stored payment type is left to the repository.
		/// </summary>
		public Task<PaymentType> GetByNumber(PortosPrincipal user, byte paymentTypeNumber, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireAuthentication();

			return paymentTypes.GetByNumber(paymentTypeNumber, cancellationToken);
		}

		public async Task<PaymentType> Create(PortosPrincipal user, PaymentType paymentType, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (paymentType == null) throw new ArgumentNullException(nameof(paymentType));

			user.RequireRole(Roles.PaymentTypeCreate);

			paymentType.ValidateAndThrow();

			try
			{
				paymentType = await paymentTypes.Create(paymentType, cancellationToken);
			}
			catch (DuplicateKeyException e)
			{
				throw e.ToValidationException();
			}

			// The event carries the object returned by the repository rather than the input,
			// because paymentType was reassigned to the stored result.
			RaiseResourceCreatedEvent(user, paymentType);
			await NotificationService.RaiseResourceCreatedAsync(user, "paymentTypes", paymentType, cancellationToken);

			return paymentType;
		}

		public async Task<PaymentType> UpdateOrCreate(PortosPrincipal user, PaymentType paymentType, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (paymentType == null) throw new ArgumentNullException(nameof(paymentType));

			paymentType.ValidateAndThrow();

			// Existence is checked by number on every call, since a byte number is always present.
			// The lookup sits outside the try block, so only the write's duplicate-key error is
			// converted. For example, number 3 already stored requires PaymentTypeUpdate and is
			// reported as Updated, while an unused number requires PaymentTypeCreate and is
			// reported as Created.
			bool paymentTypeExists = await paymentTypes.ExistsByNumber(paymentType.Number, cancellationToken);

			Roles role = paymentTypeExists ? Roles.PaymentTypeUpdate : Roles.PaymentTypeCreate;

			user.RequireRole(role);

			try
			{
				paymentType = await paymentTypes.UpdateOrCreate(paymentType, cancellationToken);
			}
			catch (DuplicateKeyException e)
			{
				throw e.ToValidationException();
			}

			ResourceChangeAction action = paymentTypeExists ? ResourceChangeAction.Updated : ResourceChangeAction.Created;

			RaiseResourceChangedEvent(user, action, paymentType);
			await NotificationService.RaiseResourceChangedAsync(user, "paymentTypes", action, paymentType, cancellationToken);

			return paymentType;
		}

		public async Task<PaymentType> DeleteByNumber(PortosPrincipal user, byte paymentTypeNumber, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireRole(Roles.PaymentTypeDelete);

			var paymentType = await paymentTypes.DeleteByNumber(paymentTypeNumber, cancellationToken);

			// When the repository returns null for the number, no event or notification is raised
			// and null is passed back to the caller.
			if (paymentType != null)
			{
				RaiseResourceDeletedEvent(user, paymentType);
				await NotificationService.RaiseResourceDeletedAsync(user, "paymentTypes", paymentType, cancellationToken);
			}

			return paymentType;
		}
	}
}
