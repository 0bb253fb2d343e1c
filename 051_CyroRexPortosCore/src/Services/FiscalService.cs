/*
 * Gives authenticated users access to stored fiscal definitions and to the physical fiscal devices
 * behind them, checking authentication or a specific role before any repository or device call.
 * Create and UpdateOrCreate validate the incoming Fiscal, load the stored one with the same name
 * to build a delta, authorize that delta for the user, persist, and then raise an in-process event
 * followed by a notification. Device operations resolve a device by fiscal name through the
 * provider on each call, run the print, drawer or report command, and most of them log the user
 * and the calling device. CreateCashTransfer and DoDailySalesReport also write the device result
 * into a stored daily sales report, creating one when none is found, and save it with a
 * non-cancellable token once the device has acted.
 */
using Microsoft.Extensions.Logging;
using CyroRex.Common.Extensions;
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Extensions;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Interfaces.Events;
using CyroRex.Portos.Core.Interfaces.Repositories;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Deltas;
using CyroRex.Portos.Core.Models.Primitives;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Portos.Core.Validators;
using CyroRex.Validation;
using CyroRex.Validation.Extensions;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Services
{
	public sealed class FiscalService : NotificationServiceBase, IFiscalService
	{
		#region Fields

		private readonly IFiscalRepository fiscals;
		private readonly ICurrencyRepository currencies;
		/// <summary>
		/// Daily sales report store; only CreateCashTransfer and DoDailySalesReport read or write
		/// it.
		/// </summary>
		private readonly IDailySalesReportRepository dsrs;
		/// <summary>
		/// Asked for a device by fiscal name on every device operation; this class keeps no device
		/// instance between calls.
		/// </summary>
		private readonly IFiscalDeviceProvider fiscalDeviceProvider;
		private readonly ILogger logger;

		#endregion // Fields

		#region Constructors

		/// <summary>
		/// Null checks cover every dependency held by this class; eventAggregator and
		/// notificationService are passed to the base class unchecked here.
		/// </summary>
		public FiscalService(
			ILoggerFactory loggerFactory,
			IFiscalRepository fiscalRepository,
			ICurrencyRepository currencyRepository,
			IDailySalesReportRepository dailySalesReportRepository,
			IFiscalDeviceProvider fiscalDeviceProvider,
			INotificationService notificationService,
			IEventAggregator eventAggregator)
			: base(eventAggregator, notificationService)
		{
			// Checked on its own line because it is dereferenced immediately, before the other
			// fields are assigned.
			if (loggerFactory == null) throw new ArgumentNullException(nameof(loggerFactory));

			logger = loggerFactory.CreateLogger<FiscalService>();
			fiscals = fiscalRepository ?? throw new ArgumentNullException(nameof(fiscalRepository));
			currencies = currencyRepository ?? throw new ArgumentNullException(nameof(currencyRepository));
			this.dsrs = dailySalesReportRepository ?? throw new ArgumentNullException(nameof(dailySalesReportRepository));
			this.fiscalDeviceProvider = fiscalDeviceProvider ?? throw new ArgumentNullException(nameof(fiscalDeviceProvider));
		}

		#endregion // Constructors

		#region Methods

		#region CRUD

		/// <summary>
		/// The repository is returned as the queryable, so filtering and paging are composed by the
		/// caller; only authentication is required, no role.
		/// </summary>
		public IQueryable<Fiscal> GetAll(PortosPrincipal user)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireAuthentication();
			return fiscals;
		}

		public Task<Fiscal[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireAuthentication();
			return fiscals.GetAll(cancellationToken);
		}

		public Task<IQueryResult<Fiscal>> GetAll(PortosPrincipal user, FiscalQuery query, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireAuthentication();
			return fiscals .GetAll(query, cancellationToken);
		}

		public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireAuthentication();
			return fiscals.Count(cancellationToken);
		}

		public Task<long> Count(PortosPrincipal user, FiscalQueryFilter filter, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireAuthentication();
			return fiscals.Count(filter, cancellationToken);
		}

		/// <summary>
		/// A null or empty name is rejected before authentication is checked.
		/// </summary>
		public Task<Fiscal> GetByName(PortosPrincipal user, string fiscalName, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (fiscalName.IsNullOrEmpty()) throw new ArgumentException(ValidationMessages.NotEmpty, nameof(fiscalName));
			user.RequireAuthentication();

			return fiscals.GetByName(fiscalName, cancellationToken);
		}

		/// <summary>
		/// Order matters: the model is validated, the delta is built from the stored fiscal and
		/// authorized, and only then is the record written, so an unauthorized user never reaches
		/// storage. A storage duplicate-key error is rethrown as a validation exception, and events
		/// are raised only after a successful write.
		/// </summary>
		public async Task<Fiscal> Create(PortosPrincipal user, Fiscal fiscal, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (fiscal == null) throw new ArgumentNullException(nameof(fiscal));

			fiscal.ValidateAndThrow();
			FiscalDelta delta = await GetFiscalDelta(fiscal, cancellationToken);
			delta.Authorize(user);
			try
			{
				fiscal = await fiscals.Create(fiscal, cancellationToken);
			}
			catch (Data.Storage.Exceptions.StorageDuplicateKeyException exc)
			{
				throw exc.ToValidationException();
			}

			RaiseResourceCreatedEvent(user, fiscal);
			await NotificationService.RaiseResourceCreatedAsync(user, fiscal, cancellationToken);

			return fiscal;
		}

		/// <summary>
		/// The change action comes from the delta built before the write, so it reflects whether a
		/// matching fiscal existed before this call.
		/// </summary>
		public async Task<Fiscal> UpdateOrCreate(PortosPrincipal user, Fiscal fiscal, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (fiscal == null) throw new ArgumentNullException(nameof(fiscal));

			fiscal.ValidateAndThrow();
			FiscalDelta delta = await GetFiscalDelta(fiscal, cancellationToken);
			delta.Authorize(user);
			try
			{
				fiscal = await fiscals.UpdateOrCreate(fiscal, cancellationToken);
			}
			catch (Data.Storage.Exceptions.StorageDuplicateKeyException exc)
			{
				throw exc.ToValidationException();
			}

			ResourceChangeAction action = delta.GetResourceChangeAction();
			RaiseResourceChangedEvent(user, action, fiscal);
			await NotificationService.RaiseResourceChangedAsync(user, action, fiscal, cancellationToken);

			return fiscal;
		}

		/// <summary>
		/// Requires the FiscalDelete role; when the repository returns null nothing was deleted, no
		/// event or notification is raised, and null is returned.
		/// </summary>
		public async Task<Fiscal> DeleteByName(PortosPrincipal user, string fiscalName, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (fiscalName.IsNullOrEmpty()) throw new ArgumentException(ValidationMessages.NotEmpty, nameof(fiscalName));

			user.RequireRole(Roles.FiscalDelete);

			Fiscal deletedFiscal = await fiscals.DeleteByName(fiscalName, cancellationToken);
			if (deletedFiscal != null)
			{
				RaiseResourceDeletedEvent(user, deletedFiscal);
				await NotificationService.RaiseResourceDeletedAsync(user, deletedFiscal, cancellationToken);
			}

			return deletedFiscal;
		}
		
		#endregion // CRUD

		/// <summary>
		/// The fiscal name is not checked here and goes to the provider as given; nothing is logged
		/// for this operation.
		/// </summary>
		public async Task OpenDrawer(PortosPrincipal user, string fiscalName, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireRole(Roles.FiscalOpenDrawer);
			var fiscal = await fiscalDeviceProvider.GetFiscalDeviceAsync(fiscalName, cancellationToken);
			await fiscal.OpenCashDrawerAsync(cancellationToken);
		}

		/// <summary>
		/// The domestic currency, the amount's currency and the caller's identity are all checked
		/// before the device is asked to deposit or withdraw, so a rejected transfer never reaches
		/// the device.
		/// </summary>
		public async Task<DailySalesReport> CreateCashTransfer(PortosPrincipal user, string fiscalName, CashTransfer cashTransfer, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (cashTransfer == null) throw new ArgumentNullException(nameof(cashTransfer));

			user.RequireRole(Roles.FiscalCashTransfer);
			IFiscalDevice fiscal = await fiscalDeviceProvider.GetFiscalDeviceAsync(fiscalName, cancellationToken);
			var domesticCurrency = await currencies.GetDomestic(cancellationToken);
			if(domesticCurrency == null) throw new InvalidOperationException(Messages.DomesticCurrencyNotFound);

			// The amount must carry the domestic currency label; otherwise a validation failure is
			// raised against the Amount member.
			if (!cashTransfer.Amount.IsInCurrency(domesticCurrency.Label))
			{
				throw new MemberValidationFailure(nameof(CashTransfer.Amount), Messages.CurrencyMismatch)
					.ToValidationException(cashTransfer);
			}

			// The caller may only record transfers for the employee their own identity belongs to.
			if (!user.Identity.BelongsTo(cashTransfer.Employee))
			{
				throw new MemberValidationFailure(nameof(CashTransfer.Employee), Messages.IdentityMismatch)
					.ToValidationException(cashTransfer);
			}

			Price cashTransferAmount = cashTransfer.Amount;
			// The sign picks the operation: 50 gives a deposit, while -20 or 0 gives a withdrawal.
			IFiscalClosedRecordInfo cashTransferResult = cashTransferAmount.Amount > 0m
				? await fiscal.MakeDepositAsync(cashTransferAmount, cancellationToken)
				: await fiscal.MakeWithdrawalAsync(cashTransferAmount, cancellationToken);

			// The transfer date is overwritten with the close date reported by the device,
			// whatever the caller sent.
			cashTransfer.Date = cashTransferResult.CloseDate.DateTime;

			// This may theoretically make trouble when closing dsr and making cash transfer switch;
			DailySalesReportNumber currentDsrNo = cashTransferResult.DailySalesReportNumber;
			string currentFiscalMemorySerialNumber = cashTransferResult.FiscalMemorySerialNumber;
			// The report is looked up by fiscal name plus the report number and fiscal memory
			// serial returned by the device, so the transfer is stored in the report the device
			// counted it in.
			DailySalesReport currentDsr = await dsrs.Get(fiscalName, currentDsrNo, currentFiscalMemorySerialNumber, cancellationToken);
			bool currentDsrExisted = currentDsr != null;

			if (!currentDsrExisted)
			{
				// A missing report is created from the device's number, serial and close date, in
				// the domestic currency.
				currentDsr = DailySalesReport.Create(currentDsrNo, currentFiscalMemorySerialNumber,
					cashTransferResult.CloseDate.DateTime, domesticCurrency.Label, fiscalName);
			}

			currentDsr.CashTransfers.Add(cashTransfer);
			// Validated with the new transfer included, just before the save.
			currentDsr.ValidateAndThrow();

			// What if storage operations be cancelled by user after fiscal device is printed ?
			currentDsr = await dsrs.UpdateOrCreate(currentDsr, CancellationToken.None);

			// Updated when the report was found in storage before this call, Created when it was
			// built here.
			ResourceChangeAction action = currentDsrExisted ? ResourceChangeAction.Updated : ResourceChangeAction.Created;
			RaiseResourceChangedEvent(user, action, currentDsr);
			await NotificationService.RaiseResourceChangedAsync(user, action, currentDsr, cancellationToken);

			return currentDsr;
		}

		/// <summary>
		/// The log line identifies the report by number, falling back to its date when no number is
		/// set.
		/// </summary>
		public async Task PrintRecordCopy(PortosPrincipal user, string fiscalName, RecordCopyContext context, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (context == null) throw new ArgumentNullException(nameof(context));

			user.RequireRole(Roles.FiscalPrintRecordCopy);

			var fiscal = await fiscalDeviceProvider.GetFiscalDeviceAsync(fiscalName, cancellationToken);
			await fiscal.PrintTicketCopyAsync(context, cancellationToken).ConfigureAwait(false);

			logger.LogInformation(
				"User {identityName} prints ticket copy with number: {ticketNumber} (dsr: {dsrNumberOrDate}) " +
				"on fiscal device {fiscalName} from device {identityDeviceName}.",
				user.Identity.Name, context.TicketNumber,
				context.DailySalesReportNumber?.ToString() ?? context.DailySalesReportDate?.ToString(),
				fiscalName, user.Identity.DeviceName
			);
		}

		public async Task PrintLastRecordCopy(PortosPrincipal user, string fiscalName, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireRole(Roles.FiscalPrintRecordCopy);

			var fiscal = await fiscalDeviceProvider.GetFiscalDeviceAsync(fiscalName, cancellationToken);
			await fiscal.PrintLastTicketCopyAsync(cancellationToken);

			logger.LogInformation(
				"User {identityName} prints last record copy on fiscal device {fiscalName}, " +
				"from device {identityDeviceName}.",
				user.Identity.Name, fiscalName, user.Identity.DeviceName
			);
		}

		public async Task PrintOverviewSalesReport(PortosPrincipal user, string fiscalName, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireRole(Roles.OverviewSalesReport);

			var fiscalDevice = await fiscalDeviceProvider.GetFiscalDeviceAsync(fiscalName, cancellationToken);
			await fiscalDevice.DoOverviewSalesReportAsync(cancellationToken).ConfigureAwait(false);

			logger.LogInformation(
				"User {identityName} prints overview sales report on fiscal device {fiscalName}, " +
				"from device {identityDeviceName}.",
				user.Identity.Name, fiscalName, user.Identity.DeviceName
			);
		}

		/// <summary>
		/// The required role depends on the report type and is checked before the device is
		/// resolved.
		/// </summary>
		public async Task PrintIntervalSalesReport(PortosPrincipal user, string fiscalName, IntervalSalesReportContext context, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (context == null) throw new ArgumentNullException(nameof(context));

			AuthorizeIntervalSalesReportContext(user, context);

			var fiscalDevice = await fiscalDeviceProvider.GetFiscalDeviceAsync(fiscalName, cancellationToken).ConfigureAwait(false);
			await fiscalDevice.DoIntervalSalesReportAsync(context, cancellationToken).ConfigureAwait(false);

			logger.LogInformation(
				"User {identityName} prints {isrType} interval sales report ({isrRange}) " +
				"on fiscal device {fiscalName} from device {identityDeviceName}",
				user.Identity.Name, context.Type, context.NumberRange?.ToString() ?? context.DateTimeOffsetRange?.ToString(),
				fiscalName, user.Identity.DeviceName
			);
		}

		/// <summary>
		/// Summary and Detailed each need their own role; any other type throws
		/// NotImplementedException instead of printing.
		/// </summary>
		private void AuthorizeIntervalSalesReportContext(PortosPrincipal user, IntervalSalesReportContext context)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (context == null) throw new ArgumentNullException(nameof(context));

			switch (context.Type)
			{
				case IntervalSalesReportType.Summary:
					user.RequireRole(Roles.SummaryIntervalSalesReport);
					return;
				case IntervalSalesReportType.Detailed:
					user.RequireRole(Roles.DetailedIntervalSalesReport);
					return;
				default:
					throw new NotImplementedException("Unknown interval sales report type.");
			}
		}

		public async Task PrintDailySalesReportCopy(PortosPrincipal user, string fiscalName, DailySalesReportCopyContext context, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (context == null) throw new ArgumentNullException(nameof(context));

			user.RequireRole(Roles.FiscalPrintDailySalesReportCopy);

			var fiscal = await fiscalDeviceProvider.GetFiscalDeviceAsync(fiscalName, cancellationToken);
			await fiscal.PrintDailySalesReportCopyAsync(context, cancellationToken).ConfigureAwait(false);

			// When the context has no report number, the date is logged in dd.MM.yyyy form.
			logger.LogInformation(
				"User {identityName} prints copy of daily sales report ({dsrNumber}), " +
				"on fiscal device {fiscalName}, from device {identityDeviceName}.",
				user.Identity.Name, 
				context.DailySalesReportNumber?.ToString() ?? context.DailySalesReportDate?.ToString("dd.MM.yyyy"),
				fiscalName, user.Identity.DeviceName
			);
		}

		public async Task PrintLastDailySalesReportCopy(PortosPrincipal user, string fiscalName, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireRole(Roles.FiscalPrintDailySalesReportCopy);

			var fiscalDevice = await fiscalDeviceProvider.GetFiscalDeviceAsync(fiscalName, cancellationToken);
			await fiscalDevice.PrintLastDailySalesReportCopyAsync(cancellationToken).ConfigureAwait(false);

			logger.LogInformation(
				"User {identityName} prints copy of last daily sales report, " +
				"on fiscal device {fiscalName}, from device {identityDeviceName}.",
				user.Identity.Name, fiscalName, user.Identity.DeviceName
			);
		}

		/// <summary>
		/// The stored current report is loaded before the device runs, and its existence decides
		/// both whether a currency lookup is needed and whether the result is Created or Updated.
		/// </summary>
		public async Task<DailySalesReport> DoDailySalesReport(PortosPrincipal user, string fiscalName, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireRole(Roles.DoDailySalesReport);

			DailySalesReport currentDsr = await dsrs.GetCurrentByFiscalName(fiscalName, cancellationToken);
			var fiscal = await fiscalDeviceProvider.GetFiscalDeviceAsync(fiscalName, cancellationToken);

			string domesticCurrencyLabel = null;
			bool currentDsrExists = currentDsr != null;
			if (!currentDsrExists)
			{
				// Yes, here we are getting domestic currency occurrence ! We need it only if dsr of this fiscal
				// doesn't already exist in storage, However it should be obtained before calling fiscal device.
				var domesticCurrency = await currencies.GetDomestic(cancellationToken);
				if (domesticCurrency == null) throw new InvalidOperationException(Messages.DomesticCurrencyNotFound);
				domesticCurrencyLabel = domesticCurrency.Label;
			}

			IDailySalesReportFiscalInfoContext dsrInfo = await fiscal.DoDailySalesReportAsync(cancellationToken);

			// The close time comes from the local server clock, not from the device as in
			// CreateCashTransfer, and the same value is used for creating and closing the report.
			DateTime dsrCloseDateTime = DateTime.Now;
			if (!currentDsrExists)
			{
				// The device's report number is cast to uint for the new report.
				currentDsr = DailySalesReport.Create((uint)dsrInfo.Number, dsrInfo.FiscalMemorySerialNumber, dsrCloseDateTime, domesticCurrencyLabel, fiscalName);
			}
			// Closing is applied both to a report just created and to one loaded from storage,
			// using the device's report info.
			currentDsr.Close(dsrCloseDateTime, dsrInfo);

			// What if storage operations be cancelled by user after fiscal device is printed ?
			currentDsr = await dsrs.UpdateOrCreate(currentDsr, CancellationToken.None);

			var action = currentDsrExists ? ResourceChangeAction.Updated : ResourceChangeAction.Created;
			RaiseResourceChangedEvent(user, action, currentDsr);
			await NotificationService.RaiseResourceChangedAsync(user, action, currentDsr, cancellationToken);

			logger.LogInformation(
				"User {identityName} performs daily sales report " +
				"on fiscal device {fiscalName}, from device {identityDeviceName}.",
				user.Identity.Name, fiscalName, user.Identity.DeviceName
			);

			return currentDsr;
		}

		/// <summary>
		/// The context is validated before the role check, so invalid input yields validation
		/// errors even for a user without PrintNonfiscalRecord; only RecordBody is sent to the
		/// device.
		/// </summary>
		public async Task PrintNonfiscalRecord(PortosPrincipal user, string fiscalName, NonfiscalRecordContext nonFiscalRecordContext, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (nonFiscalRecordContext == null) throw new ArgumentNullException(nameof(nonFiscalRecordContext));

			ValidationResult result = Validator.Validate(nonFiscalRecordContext, NonfiscalRecordContextValidator.Instance);
			if (result.HasErrors) throw new ValidationException(result, nonFiscalRecordContext);

			user.RequireRole(Roles.PrintNonfiscalRecord);

			var fiscal = await fiscalDeviceProvider.GetFiscalDeviceAsync(fiscalName, cancellationToken).ConfigureAwait(false);
			await fiscal.PrintNonfiscalRecordAsync(nonFiscalRecordContext.RecordBody, cancellationToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Pairs the incoming fiscal with whatever the repository returns for the same name; Create
		/// and UpdateOrCreate use this delta for authorization, and UpdateOrCreate also uses it for
		/// the change action.
		/// </summary>
		private async Task<FiscalDelta> GetFiscalDelta(Fiscal fiscal, CancellationToken cancellationToken)
		{
			if (fiscal == null) throw new ArgumentNullException(nameof(fiscal));

			Fiscal existing = await fiscals.GetByName(fiscal.Name, cancellationToken);
			return new FiscalDelta(fiscal, existing);
		}

		#endregion // Methods
	}
}
