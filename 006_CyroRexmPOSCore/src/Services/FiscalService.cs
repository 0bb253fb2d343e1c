/*
 * Exposes fiscal device records and operations to authenticated users, routing each call through
 * argument checks, an authentication or role check, and then either a repository or a physical
 * fiscal device obtained by name from the device provider. Record writes validate the fiscal,
 * build a delta against the stored record for authorization, persist, and then announce the change
 * twice: first as an in-process event, then through the notification service. Cash transfers and
 * daily sales reports first act on the device, then load or create the matching daily sales
 * report, update it, and save it. Printing operations change no stored data and only write an
 * information log line.
 */
using Microsoft.Extensions.Logging;
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.Data.Exceptions;
using CyroRex.Data.Querying;
using CyroRex.Math.Extensions;
using CyroRex.mPOS.Core.Events;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Events;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Deltas;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.mPOS.Core.Resources;
using CyroRex.mPOS.Core.Validators;
using CyroRex.Validation;
using CyroRex.Validation.Extensions;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Services
{
    /// <summary>
    /// Inherits from NotificationServiceBase, which supplies the RaiseResource*Event helpers and
    /// the NotificationService property; every write path here calls both, event before
    /// notification.
    /// </summary>
    public sealed class FiscalService : NotificationServiceBase, IFiscalService
    {
        /// <summary>
        /// Fiscal record store; also used directly as the query source returned by the IQueryable
        /// overload of GetAll.
        /// </summary>
        private readonly IFiscalRepository fiscals;
        private readonly ICurrencyRepository currencies;
        /// <summary>
        /// Daily sales report store, read and written by CreateCashTransfer and DoDailySalesReport.
        /// </summary>
        private readonly IDailySalesReportRepository dsrs;
        /// <summary>
        /// Resolves a fiscal name to a live device; every device operation in this class goes
        /// through it.
        /// </summary>
        private readonly IFiscalDeviceProvider fiscalDeviceProvider;
        private readonly ILogger logger;

        /// <summary>
        /// Each dependency is required; a null one throws ArgumentNullException here instead of
        /// failing later inside a method.
        /// </summary>
        public FiscalService(
            ILoggerFactory loggerFactory,
            IFiscalRepository fiscalRepository,
            ICurrencyRepository currencyRepository,
            IDailySalesReportRepository dailySalesReportRepository,
            IFiscalDeviceProvider fiscalDeviceProvider,
            INotificationService notificationService,
            IEventAggregator eventAggregator) : base(eventAggregator, notificationService)
        {
            // The logger factory is checked on its own because it is used immediately to create
            // the logger and is not kept as a field.
            if (loggerFactory is null)
            {
                throw new ArgumentNullException(nameof(loggerFactory));
            }

            logger = loggerFactory.CreateLogger<FiscalService>();
            fiscals = fiscalRepository ?? throw new ArgumentNullException(nameof(fiscalRepository));
            currencies = currencyRepository ?? throw new ArgumentNullException(nameof(currencyRepository));
            dsrs = dailySalesReportRepository ?? throw new ArgumentNullException(nameof(dailySalesReportRepository));
            this.fiscalDeviceProvider = fiscalDeviceProvider ?? throw new ArgumentNullException(nameof(fiscalDeviceProvider));
        }

        #region IFiscalService implementation

        /// <summary>
        /// Returns the repository itself as the query source, so filtering, paging and execution
        /// are left to the caller; only authentication is required, no role.
        /// </summary>
        public IQueryable<Fiscal> GetAll(PortosPrincipal user)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return fiscals;
        }

        /// <summary>
        /// Read overloads share one shape: reject a null user, require authentication, then
        /// delegate unchanged to the repository.
        /// </summary>
        public Task<Fiscal[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return fiscals.GetAll(cancellationToken);
        }

        /// <summary>
        /// The query is passed to the repository without checks; any validation of it happens
        /// there.
        /// </summary>
        public Task<IQueryResult<Fiscal>> GetAll(PortosPrincipal user, FiscalQuery query, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return fiscals.GetAll(query, cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return fiscals.Count(cancellationToken);
        }

        /// <summary>
        /// Counts only the fiscals matching the filter, which is forwarded as given.
        /// </summary>
        public Task<long> Count(PortosPrincipal user, FiscalQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return fiscals.Count(filter, cancellationToken);
        }

        public Task<Fiscal> GetByName(PortosPrincipal user, string fiscalName, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // An empty name is rejected as well as a null one, so the repository never sees an
            // empty lookup key.
            if (fiscalName.IsNullOrEmpty())
            {
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(fiscalName));
            }

            user.RequireAuthentication();

            return fiscals.GetByName(fiscalName, cancellationToken);
        }

        /// <summary>
        /// Flow: validate the fiscal, compare it with any stored fiscal of the same name, authorize
        /// the user on that delta, insert, then raise the created event and notification with the
        /// stored instance.
        /// </summary>
        public async Task<Fiscal> Create(PortosPrincipal user, Fiscal fiscal, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (fiscal is null)
            {
                throw new ArgumentNullException(nameof(fiscal));
            }

            // Validation runs before the delta is built, so an invalid fiscal fails without a
            // repository lookup.
            fiscal.ValidateAndThrow();

            var delta = await GetFiscalDelta(fiscal, cancellationToken);
            // Authorization is decided on the delta, not only on the user, so the rights checked
            // can depend on what the write would change.
            delta.Authorize(user);

            try
            {
                // The variable is replaced with what the repository returns, so events and the
                // caller receive the stored form of the record.
                fiscal = await fiscals.Create(fiscal, cancellationToken);
            }
            catch (DuplicateKeyException ex)
            {
                // A duplicate key from the store is turned into a validation error so callers see
                // the same failure type as other invalid input.
                throw ex.ToValidationException();
            }

            // The in-process event is raised before the awaited notification; if the notification
            // throws, the record is already stored and the local event already raised.
            RaiseResourceCreatedEvent(
                user: user,
                resource: fiscal);

            await NotificationService.RaiseResourceCreatedAsync(
                user: user,
                resourceName: "fiscals",
                resource: fiscal,
                cancellationToken: cancellationToken);

            return fiscal;
        }

        /// <summary>
        /// Same steps as Create, except the store may insert or update, and the announced action
        /// comes from the delta instead of always being "created".
        /// </summary>
        public async Task<Fiscal> UpdateOrCreate(PortosPrincipal user, Fiscal fiscal, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (fiscal is null)
            {
                throw new ArgumentNullException(nameof(fiscal));
            }

            fiscal.ValidateAndThrow();

            var delta = await GetFiscalDelta(fiscal, cancellationToken);
            delta.Authorize(user);

            try
            {
                fiscal = await fiscals.UpdateOrCreate(fiscal, cancellationToken);
            }
            catch (DuplicateKeyException ex)
            {
                throw ex.ToValidationException();
            }

            // The action is taken from the delta built before the write, so it reflects whether a
            // fiscal with this name existed at that time.
            var changeAction = delta.GetResourceChangeAction();

            RaiseResourceChangedEvent(
                user: user,
                action: changeAction,
                resource: fiscal);

            await NotificationService.RaiseResourceChangedAsync(
                user: user,
                resourceName: "fiscals",
                action: changeAction,
                resource: fiscal,
                cancellationToken: cancellationToken);

            return fiscal;
        }

        /// <summary>
        /// Deletion needs the FiscalDelete role rather than a delta; the repository returns the
        /// removed fiscal.
        /// </summary>
        public async Task<Fiscal> DeleteByName(PortosPrincipal user, string fiscalName, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (fiscalName.IsNullOrEmpty())
            {
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(fiscalName));
            }

            user.RequireRole(Roles.FiscalDelete);

            var fiscal = await fiscals.DeleteByName(fiscalName, cancellationToken);

            // When the repository returns null, no event or notification is raised and null is
            // passed back to the caller.
            if (fiscal != null)
            {
                RaiseResourceDeletedEvent(
                    user: user,
                    resource: fiscal);

                await NotificationService.RaiseResourceDeletedAsync(
                    user: user,
                    resourceName: "fiscals",
                    resource: fiscal,
                    cancellationToken: cancellationToken);
            }

            return fiscal;
        }

        /// <summary>
        /// The fiscal name is not checked here and goes straight to the device provider; nothing is
        /// logged and no stored data changes.
        /// </summary>
        public async Task OpenDrawer(PortosPrincipal user, string fiscalName, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireRole(Roles.FiscalOpenDrawer);

            var fiscal = await fiscalDeviceProvider
                .GetFiscalDeviceAsync(fiscalName, cancellationToken);

            await fiscal.OpenCashDrawerAsync(cancellationToken);
        }

        /// <summary>
        /// Flow: check inputs and role, get the device, check currency and employee, perform the
        /// deposit or withdrawal on the device, then append the transfer to the daily sales report
        /// the device names in its result, and save it.
        /// </summary>
        public async Task<DailySalesReport> CreateCashTransfer(PortosPrincipal user, string fiscalName, CashTransfer cashTransfer, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // The comparison with default rejects a missing transfer before any role or device
            // work.
            if (cashTransfer == default(CashTransfer))
            {
                throw new ArgumentNullException(nameof(cashTransfer));
            }

            user.RequireRole(Roles.FiscalCashTransfer);

            var fiscal = await fiscalDeviceProvider
                .GetFiscalDeviceAsync(fiscalName, cancellationToken);

            // The domestic currency is loaded before the device is touched, so a missing currency
            // fails without moving cash on the device.
            var domesticCurrency = await currencies.GetDomestic(cancellationToken);

            if (domesticCurrency is null) // having users, having fiscals, there will always be a currency record
            {
                throw new InvalidOperationException(Messages.DomesticCurrencyNotFound);
            }

            // The amount must be in the domestic currency because the report it is added to is
            // created with that currency label.
            if (!cashTransfer.Amount.IsInCurrency(domesticCurrency.Label))
            {
                throw new MemberValidationFailure(nameof(CashTransfer.Amount), Messages.CurrencyMismatch)
                    .ToValidationException(cashTransfer);
            }

            // The logged-in identity must match the transfer's employee, so a user cannot record a
            // transfer in someone else's name.
            if (!user.Identity.BelongsTo(cashTransfer.Employee))
            {
                throw new MemberValidationFailure(nameof(CashTransfer.Employee), Messages.IdentityMismatch)
                    .ToValidationException(cashTransfer);
            }

            var cashTransferAmount = cashTransfer.Amount;

            IFiscalClosedRecordInfo cashTransferResult;

            // The sign of the amount chooses the device call: 50 is a deposit, -50 a withdrawal,
            // and 0, not being greater than zero, takes the withdrawal branch; the full amount is
            // passed either way.
            if (cashTransferAmount.Amount > decimal.Zero)
            {
                cashTransferResult = await fiscal.MakeDepositAsync(cashTransferAmount, cancellationToken);
            }
            else
            {
                cashTransferResult = await fiscal.MakeWithdrawalAsync(cashTransferAmount, cancellationToken);
            }

            // The transfer's date is overwritten with the device's record close date, so the
            // stored time is the device's, not the caller's.
            cashTransfer.Date = cashTransferResult.RecordCloseDate;

            // The report number and fiscal memory serial number from the device result, together
            // with the fiscal name, form the key used to find the report this transfer belongs to.
            var currentDsrNo = cashTransferResult.DailySalesReportNumber;
            var currentFiscalMemorySerialNumber = cashTransferResult.FiscalMemorySerialNumber;

            var currentDsr = await dsrs.Get(
                fiscalName,
                currentDsrNo,
                currentFiscalMemorySerialNumber,
                cancellationToken);

            // Whether the report existed decides both creation below and the Updated or Created
            // action announced later.
            var currentDsrExisted = currentDsr != default(DailySalesReport);

            if (!currentDsrExisted)
            {
                // A new report opens at the time of this transfer and uses the domestic currency
                // already checked above.
                currentDsr = DailySalesReport.Create(
                    number: currentDsrNo,
                    fiscalMemorySerialNumber: currentFiscalMemorySerialNumber,
                    openDate: cashTransferResult.RecordCloseDate,
                    currencyLabel: domesticCurrency.Label,
                    fiscalName: fiscalName);
            }

            currentDsr.CashTransfers.Add(cashTransfer);

            // The report is validated after the transfer is added, so the new transfer is checked
            // as part of the report before saving.
            currentDsr.ValidateAndThrow();

            // CancellationToken.None is used because the device has already made the transfer; a
            // cancellation requested now does not stop the save that records it.
            currentDsr = await dsrs.UpdateOrCreate(currentDsr, CancellationToken.None);

            // A report that existed before is announced as Updated, one created above as Created.
            var changeAction = currentDsrExisted ?
                ResourceChangeAction.Updated :
                ResourceChangeAction.Created;

            RaiseResourceChangedEvent(
                user: user,
                action: changeAction,
                resource: currentDsr);

            await NotificationService.RaiseResourceChangedAsync(
                user: user,
                resourceName: "dailySalesReports",
                action: changeAction,
                resource: currentDsr,
                cancellationToken: cancellationToken);

            return currentDsr;
        }

        /// <summary>
        /// Prints a copy of one record, found by ticket number inside a daily sales report chosen
        /// either by number or by date.
        /// </summary>
        public async Task PrintRecordCopy(PortosPrincipal user, string fiscalName, RecordCopyContext context, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // The context is validated before the role check, so a caller without the role who
            // sends an invalid context gets a validation error.
            var validationResult = new RecordCopyContextValidator().Validate(context);
            if (validationResult.HasErrors)
            {
                throw new ValidationException(validationResult, context);
            }

            user.RequireRole(Roles.FiscalPrintRecordCopy);

            var fiscal = await fiscalDeviceProvider
                .GetFiscalDeviceAsync(fiscalName, cancellationToken);

            // The device API takes unsigned numbers; the ticket number comes from the context that
            // the validator above has just accepted.
            var recordNo = (uint)context.TicketNumber;

            string logMessage;

            // When the report is given by number, that branch is used and the date branch is not
            // checked.
            if (context.IsDailySalesReportSpecifiedByNumber)
            {
                var dsrNo = (uint)context.DailySalesReportNumber.Value;

                await fiscal.PrintTicketCopyAsync(dsrNo, recordNo, cancellationToken);

                logMessage = $"User '{user.Identity.Name}' prints copy of record " +
                    $"with number '{recordNo}', from daily sales report '{dsrNo}', " +
                    $"on fiscal device '{fiscalName}', from device '{user.Identity.DeviceName}'.";
            }
            else if (context.IsDailySalesReportSpecifiedByDate)
            {
                var dsrDate = context.DailySalesReportDate.Value;

                await fiscal.PrintTicketCopyAsync(dsrDate, recordNo, cancellationToken);

                logMessage = $"User '{user.Identity.Name}' prints copy of record " +
                    $"with number '{recordNo}', from daily sales report '{dsrDate.ToString("dd.MM.yyyy")}', " +
                    $"on fiscal device '{fiscalName}', from device '{user.Identity.DeviceName}'.";
            }
            else
            {
                // This branch runs when the context specifies the report neither by number nor by
                // date.
                throw new InvalidOperationException(ValidationMessages.DailySalesReportIntervalNotSpecified);
            }

            // A log line is written only after the device call has returned without an exception.
            logger.LogInformation(logMessage);
        }

        /// <summary>
        /// Needs no context: the device prints its most recent record, and the call is logged
        /// afterwards.
        /// </summary>
        public async Task PrintLastRecordCopy(PortosPrincipal user, string fiscalName, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireRole(Roles.FiscalPrintRecordCopy);

            var fiscal = await fiscalDeviceProvider
                .GetFiscalDeviceAsync(fiscalName, cancellationToken);

            await fiscal.PrintLastTicketCopyAsync(cancellationToken);

            var logMessage = $"User '{user.Identity.Name}' prints last record copy on fiscal device " +
                $"'{fiscalName}', from device '{user.Identity.DeviceName}'.";
            
            logger.LogInformation(logMessage);
        }

        /// <summary>
        /// Prints the device's overview report; it takes no interval and changes no stored data.
        /// </summary>
        public async Task PrintOverviewSalesReport(PortosPrincipal user, string fiscalName, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireRole(Roles.OverviewSalesReport);

            var fiscal = await fiscalDeviceProvider
                .GetFiscalDeviceAsync(fiscalName, cancellationToken);

            await fiscal.DoOverviewSalesReportAsync(cancellationToken);

            var logMessage = $"User '{user.Identity.Name}' prints overview sales report on " +
                $"fiscal device '{fiscalName}', from device '{user.Identity.DeviceName}'.";
            
            logger.LogInformation(logMessage);
        }

        /// <summary>
        /// Prints a summary report over a range of daily sales reports, given either as a date
        /// range or as a number range.
        /// </summary>
        public async Task PrintSummaryIntervalSalesReport(PortosPrincipal user, string fiscalName, IntervalSalesReportContext context, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var validationResult = new IntervalSalesReportContextValidator().Validate(context);
            if (validationResult.HasErrors)
            {
                throw new ValidationException(validationResult, context);
            }

            user.RequireRole(Roles.SummaryIntervalSalesReport);

            var fiscal = await fiscalDeviceProvider
                .GetFiscalDeviceAsync(fiscalName, cancellationToken);

            string logMessage;

            // If the context reports both forms, the date range is used and the number range is
            // ignored.
            if (context.IsDsrSpecifiedByDate)
            {
                var dateFrom = context.DsrDateFrom.Value;
                var dateTo = context.DsrDateTo.Value;

                await fiscal.DoSummaryIntervalSalesReportAsync(dateFrom, dateTo, cancellationToken);

                logMessage = $"User '{user.Identity.Name}' prints summary interval sales report " +
                    $"({dateFrom.ToString("dd.MM.yyyy")} - {dateTo.ToString("dd.MM.yyyy")}), on " +
                    $"fiscal device '{fiscalName}', from device '{user.Identity.DeviceName}'.";
            }
            else if (context.IsDsrSpecifiedByNumber)
            {
                // Both ends of the number range are cast to unsigned for the device call after the
                // context has passed IntervalSalesReportContextValidator.
                var dsrNoFrom = (uint)context.DsrNumberFrom.Value;
                var dsrNoTo = (uint)context.DsrNumberTo.Value;

                await fiscal.DoSummaryIntervalSalesReportAsync(dsrNoFrom, dsrNoTo, cancellationToken);

                logMessage = $"User '{user.Identity.Name}' prints summary interval sales report " +
                    $"({dsrNoFrom} - {dsrNoTo}), on fiscal device '{fiscalName}', " +
                    $"from device '{user.Identity.DeviceName}'.";
            }
            else 
            {
                throw new InvalidOperationException(ValidationMessages.DailySalesReportIntervalNotSpecified);
            }

            logger.LogInformation(logMessage);
        }

        /// <summary>
        /// Same validation, precedence and logging as the summary report, but it needs its own role
        /// and calls the device's detailed report.
        /// </summary>
        public async Task PrintDetailedIntervalSalesReport(PortosPrincipal user, string fiscalName, IntervalSalesReportContext context, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var validationResult = new IntervalSalesReportContextValidator().Validate(context);
            if (validationResult.HasErrors)
            {
                throw new ValidationException(validationResult, context);
            }

            user.RequireRole(Roles.DetailedIntervalSalesReport);

            var fiscal = await fiscalDeviceProvider
                .GetFiscalDeviceAsync(fiscalName, cancellationToken);

            string logMessage;

            // As in the summary report, the date range takes precedence over the number range.
            if (context.IsDsrSpecifiedByDate)
            {
                var dateFrom = context.DsrDateFrom.Value;
                var dateTo = context.DsrDateTo.Value;

                await fiscal.DoDetailedIntervalSalesReportAsync(dateFrom, dateTo, cancellationToken);

                logMessage = $"User '{user.Identity.Name}' prints detailed interval sales report " +
                    $"({dateFrom.ToString("dd.MM.yyyy")} - {dateTo.ToString("dd.MM.yyyy")}), on " +
                    $"fiscal device '{fiscalName}', from device '{user.Identity.DeviceName}'.";
            }
            else if (context.IsDsrSpecifiedByNumber)
            {
                var dsrNoFrom = (uint)context.DsrNumberFrom.Value;
                var dsrNoTo = (uint)context.DsrNumberTo.Value;

                await fiscal.DoDetailedIntervalSalesReportAsync(dsrNoFrom, dsrNoTo, cancellationToken);

                logMessage = $"User '{user.Identity.Name}' prints detailed interval sales report " +
                    $"({dsrNoFrom} - {dsrNoTo}), on fiscal device '{fiscalName}', " +
                    $"from device '{user.Identity.DeviceName}'.";
            }
            else
            {
                throw new InvalidOperationException(ValidationMessages.DailySalesReportIntervalNotSpecified);
            }

            logger.LogInformation(logMessage);
        }

        /// <summary>
        /// Prints a copy of one daily sales report, chosen by number or by date.
        /// </summary>
        public async Task PrintDailySalesReportCopy(PortosPrincipal user, string fiscalName, DailySalesReportCopyContext context, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var validationResult = new DailySalesReportCopyContextValidator().Validate(context);
            if (validationResult.HasErrors)
            {
                throw new ValidationException(validationResult, context);
            }

            user.RequireRole(Roles.FiscalPrintDailySalesReportCopy);

            var fiscal = await fiscalDeviceProvider
                .GetFiscalDeviceAsync(fiscalName, cancellationToken);

            string logMessage;

            // There are only two branches: anything not specified by number is treated as
            // specified by date, with no third case thrown here.
            if (context.IsDailySalesReportSpecifiedByNumber)
            {
                var dsrNo = (uint)context.DailySalesReportNumber.Value;

                await fiscal.PrintDailySalesReportCopyAsync(dsrNo, cancellationToken);

                logMessage = $"User '{user.Identity.Name}' prints copy of daily " +
                    $"sales report with number '{dsrNo}', on fiscal device " +
                    $"'{fiscalName}', from device '{user.Identity.DeviceName}'.";
            }
            else
            {
                var dsrDate = context.DailySalesReportDate.Value;

                await fiscal.PrintDailySalesReportCopyAsync(dsrDate, cancellationToken);

                logMessage = $"User '{user.Identity.Name}' prints copy of daily sales report with " +
                    $"date '{dsrDate.ToString("dd.MM.yyyy")}', on fiscal device '{fiscalName}', " +
                    $"from device '{user.Identity.DeviceName}'.";
            }

            logger.LogInformation(logMessage);
        }

        /// <summary>
        /// Uses the same role as the copy by number or date, so both kinds of copy are allowed or
        /// denied together.
        /// </summary>
        public async Task PrintLastDailySalesReportCopy(PortosPrincipal user, string fiscalName, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireRole(Roles.FiscalPrintDailySalesReportCopy);

            var fiscal = await fiscalDeviceProvider
                .GetFiscalDeviceAsync(fiscalName, cancellationToken);

            await fiscal.PrintLastDailySalesReportCopyAsync(cancellationToken);

            var logMessage = $"User '{user.Identity.Name}' prints copy of last daily " +
                $"sales report, on fiscal device '{fiscalName}', " +
                $"from device '{user.Identity.DeviceName}'.";
            
            logger.LogInformation(logMessage);
        }

        /// <summary>
        /// Runs the daily sales report on the device, then closes the matching stored report with
        /// the device result, creating that report first when none is open for this fiscal.
        /// </summary>
        public async Task<DailySalesReport> DoDailySalesReport(PortosPrincipal user, string fiscalName, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireRole(Roles.DoDailySalesReport);

            // The current report is read before the device call, while the report the device is
            // about to close is still the current one.
            var currentDsr = await dsrs.GetCurrentByFiscalName(fiscalName, cancellationToken);

            var fiscal = await fiscalDeviceProvider
                .GetFiscalDeviceAsync(fiscalName, cancellationToken);

            // This stays null when a current report exists, because it is only needed to create a
            // new report.
            string domesticCurrencyLabel = null;

            var currentDsrExists = currentDsr != default(DailySalesReport);
            // The currency is checked before the device call, so a missing domestic currency fails
            // before the device runs its report.
            if (!currentDsrExists)
            {
                var domesticCurrency = await currencies.GetDomestic(cancellationToken);

                if (domesticCurrency is null) // having users, having fiscals, there will always be a currency record
                {
                    throw new InvalidOperationException(Messages.DomesticCurrencyNotFound);
                }

                domesticCurrencyLabel = domesticCurrency.Label;
            }

            // From here on the device has already made its report, so later failures leave the
            // device and the stored data out of step.
            var dailySalesReportResult = await fiscal.DoDailySalesReportAsync(cancellationToken);

            // When no current report was stored, one is made from the device result, using the
            // device's close date as its open date.
            if (!currentDsrExists)
            {
                currentDsr = DailySalesReport.Create(
                    number: dailySalesReportResult.DailySalesReportNumber,
                    fiscalMemorySerialNumber: dailySalesReportResult.FiscalMemorySerialNumber,
                    openDate: dailySalesReportResult.FiscalInfo.CloseDate,
                    currencyLabel: domesticCurrencyLabel,
                    fiscalName: fiscalName);
            }

            // The report is closed with the device result whether it was just created or already
            // stored.
            currentDsr.Close(dailySalesReportResult);

            // As with cash transfers, CancellationToken.None keeps the save from being cancelled
            // after the device has already made the report.
            currentDsr = await dsrs.UpdateOrCreate(currentDsr, CancellationToken.None);

            var changeAction = currentDsrExists ?
                ResourceChangeAction.Updated :
                ResourceChangeAction.Created;

            RaiseResourceChangedEvent(
                user: user,
                action: changeAction,
                resource: currentDsr);

            await NotificationService.RaiseResourceChangedAsync(
                user: user,
                resourceName: "dailySalesReports",
                action: changeAction,
                resource: currentDsr,
                cancellationToken: cancellationToken);

            var logMessage = $"User '{user.Identity.Name}' performs daily sales report on " +
                    $"fiscal device '{fiscalName}', from device '{user.Identity.DeviceName}'.";

            logger.LogInformation(logMessage);

            return currentDsr;
        }

        /// <summary>
        /// Sends free text to the device as a non-fiscal record after validation and a role check;
        /// nothing is stored or logged.
        /// </summary>
        public async Task PrintNonfiscalRecord(PortosPrincipal user, string fiscalName, NonfiscalRecordContext nonFiscalRecordContext, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (nonFiscalRecordContext is null)
            {
                throw new ArgumentNullException(nameof(nonFiscalRecordContext));
            }

            // The validator checks the context before anything is sent to the device; the
            // validated RecordBody is what gets printed.
            var validationResult = new NonfiscalRecordContextValidator().Validate(nonFiscalRecordContext);
            if (validationResult.HasErrors)
            {
                throw new ValidationException(validationResult, nonFiscalRecordContext);
            }

            user.RequireRole(Roles.PrintNonfiscalRecord);

            var fiscal = await fiscalDeviceProvider
                .GetFiscalDeviceAsync(fiscalName, cancellationToken);

            await fiscal.PrintNonfiscalRecordAsync(nonFiscalRecordContext.RecordBody, cancellationToken);
        }

        #endregion

        #region Privates

        /// <summary>
        /// "Read" operation on resources and resource relations do not require to create "Delta" instances, i.e.
        /// resources and resource relations, and resource validation is not an issue either.
        /// However on "Create"/"UpdateOrCreate" then resource relations' Created/Changed Date Time properties must 
        /// be updated, and resource and resource relations must be validated as a side-effect of the authorization 
        /// process. 
        /// Additionally "Delta" instances are required in order to determine the broadcasted change action.
        /// </summary>
        private async Task<FiscalDelta> GetFiscalDelta(Fiscal fiscal, CancellationToken cancellationToken)
        {
            // Builds the delta that Create and UpdateOrCreate authorize against and read the
            // change action from.
            if (fiscal is null)
            {
                throw new ArgumentNullException(nameof(fiscal));
            }

            // The stored fiscal is looked up by the incoming fiscal's name, so the name links the
            // new and the existing record in the delta.
            var existingFiscal = await fiscals.GetByName(fiscal.Name, cancellationToken);

            return new FiscalDelta(
                source: fiscal,
                target: existingFiscal);
        }

        #endregion
    }
}
