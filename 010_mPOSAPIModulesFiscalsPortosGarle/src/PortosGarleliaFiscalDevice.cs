/*
 * Runs a fiscal device on top of a remote receipt-registration client, keeping a locally stored
 * current daily sales report per fiscal name that numbers and counts tickets and cash transfers.
 * Ticket closing, deposits, withdrawals and the daily close each wait on one semaphore. Each loads
 * or creates the report keyed by the storage serial number, registers a receipt through the
 * client, records the accepted result in the report and saves it before releasing. The daily close
 * first balances cash with a withdrawal or deposit, closes the report, optionally prints it and
 * deletes the current copy. Reports and copies are read from the closed-report repository and
 * printed by the print service, while ticket copies are reprinted by the client using the ticket
 * Id.
 */
using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;
using WellaLio.Core;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using CyroRex.Math;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Client;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Client.Exceptions;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Extensions;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Factories;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Printing;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Providers;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Repositories;
using CyroRex.mPOS.Core;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia {
	using DailySalesReport = mPOS.API.Modules.Fiscals.PortosGarlelia.Models.DailySalesReport;
	using IEKasaClient = mPOS.API.Modules.Fiscals.PortosGarlelia.Client.IEKasaClient;
	using VatRates = mPOS.API.Modules.Fiscals.PortosGarlelia.Models.VatRates;
	internal class PortosGarleliaFiscalDevice : IFiscalDevice, IDisposable {
		private readonly IEKasaClient client;
		private readonly GarleliaReceiptFactory receiptFactory;
		private readonly ICurrencyRepository currencyRepository;
		private readonly ICurrentDailySalesReportRepository currentDsrRepository;
		private readonly IDailySalesReportRepository dailySalesReportRepository;
		private readonly IVatRateRepository vatRateRepository;
		private readonly ITicketRepository ticketRepository;
		private readonly ICurrentDateProvider currentDateProvider;
		private readonly IPrintService printService;
		private readonly string fiscalName;
		private readonly GarleliaFiscalDeviceSettings settings;
		/// <summary>
		/// Count of one, so only one caller at a time works on the current report. It is held from
		/// loading the report until saving it, so two concurrent calls cannot take the same next
		/// record id or overwrite each other's counts.
		/// </summary>
		private readonly SemaphoreSlim currentDsrLock = new SemaphoreSlim(1);

		public PortosGarleliaFiscalDevice(
			string fiscalName,
			GarleliaFiscalDeviceSettings settings,
			IEKasaClient client,
			GarleliaReceiptFactory receiptFactory,
			ITicketRepository ticketRepository,
			ICurrencyRepository currencyRepository,
			ICurrentDailySalesReportRepository currentDsrRepository,
			IDailySalesReportRepository dailySalesReportRepository,
			IVatRateRepository vatRateRepository,
			ICurrentDateProvider currentDateProvider,
			IPrintService printService) {
			// The fiscal name is the key for every repository lookup and save below, so an empty
			// name is rejected here.
			if (string.IsNullOrEmpty(fiscalName)) {
				throw new ArgumentException("Invalid fiscal name", nameof(fiscalName));
			}
			this.fiscalName = fiscalName;
			this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
			this.client = client ?? throw new ArgumentNullException(nameof(client));
			this.receiptFactory = receiptFactory ?? throw new ArgumentNullException(nameof(receiptFactory));
			this.ticketRepository = ticketRepository ?? throw new ArgumentNullException(nameof(ticketRepository));
			this.currencyRepository = currencyRepository ?? throw new ArgumentNullException(nameof(currencyRepository));
			this.currentDsrRepository = currentDsrRepository ?? throw new ArgumentNullException(nameof(currentDsrRepository));
			this.dailySalesReportRepository = dailySalesReportRepository ?? throw new ArgumentNullException(nameof(dailySalesReportRepository));
			this.vatRateRepository = vatRateRepository ?? throw new ArgumentNullException(nameof(vatRateRepository));
			this.currentDateProvider = currentDateProvider ?? throw new ArgumentNullException(nameof(currentDateProvider));
			this.printService = printService ?? throw new ArgumentNullException(nameof(printService));
		}

		public async Task<IFiscalClosedRecordInfo> CloseTicketAsync(
			Ticket ticket,
			FiscalDeviceCloseTicketContext closeTicketContext,
			CancellationToken cancellationToken) {
			if (ticket == null) {
				throw new ArgumentNullException(nameof(ticket));
			}
			if (string.IsNullOrEmpty(ticket.Id)) {
				throw new ArgumentException("Expected ticket with non-empty Id.", nameof(ticket));
			}
			if (closeTicketContext is null) {
				throw new ArgumentNullException(nameof(closeTicketContext));
			}
			// The lock is held across the network registration as well, so a slow client call
			// delays every other ticket or cash operation on this device.
			await this.currentDsrLock.WaitAsync(cancellationToken)
				.ConfigureAwait(false);
			try {
				DailySalesReport currentDsr = await this.GetOrCreateCurrentDailySalesReportAsync(cancellationToken)
					.ConfigureAwait(false);
				// Throws before an id is taken or anything is sent, so an overdue report must be
				// closed with the daily sales report first.
				this.EnsureDsrTimeLimit(currentDsr);
				// The id is taken from the report before registration and built into the receipt.
				// The ticket itself is only counted later by AddTicket, after the client has
				// accepted it.
				RecordId id = currentDsr.GetNextTicketId();
				var form = closeTicketContext.Ticket.Form;
				var formOptions = closeTicketContext.Ticket.FormOptions;
				var printingContext = CreateRegisterReceiptPrintContext(form, formOptions);
				CashRegisterReceiptBase receipt;
				try {
					// In test mode the factory builds an invalid receipt instead, which then goes
					// through the same registration, acceptance and counting steps.
					if (!this.settings.TestMode) {
						receipt = this.receiptFactory.CreateCashRegisterReceipt(ticket, id, formOptions);
					} else {
						receipt = this.receiptFactory.CreateInvalidReceipt(ticket, id, formOptions);
					}
				} catch (Exception ex) {
					// Factory errors are wrapped with the original message appended and kept as
					// the inner exception.
					throw new InvalidOperationException($"Vytvorenie garleLia dokladu na odoslanie bolo neúspešné: {ex.Message}", ex);
				}
				// The ticket Id is sent as the external id. This lets a repeated close of the same
				// ticket be recognised by the service as a duplicate key, and later copies are
				// printed by this id.
				var externalId = ticket.Id;
				var isDuplicateRegistration = false;
				RegisterReceiptResult registerResult;
				try {
					// Dispatches to the client overload for the receipt's concrete type. Any other
					// subtype throws NotImplementedException, which the general catch below wraps
					// like any send failure.
					registerResult = receipt switch {
						CashRegisterReceipt r => await client.RegisterReceiptAsync(r, externalId: externalId, printingContext, cancellationToken).ConfigureAwait(false),
						InvalidReceipt r => await client.RegisterReceiptAsync(r, externalId: externalId, printingContext, cancellationToken).ConfigureAwait(false),
						_ => throw new NotImplementedException(),
					};
				} catch (GarleLiaApiException ex) when (ex.ProblemDetails?.Code == ApiErrorCodes.StorageDuplicateKey) {
					// If the registration request with the specified external id was already successfully registered
					registerResult = await client.GetReceiptRegistrationResultAsync(externalId, cancellationToken)
						.ConfigureAwait(false);
					// No new receipt was registered by this call, so a copy of the earlier one is
					// printed below instead.
					isDuplicateRegistration = true;
				} catch (Exception ex) {
					throw new InvalidOperationException($"Odoslanie garleLia dokladu bolo neúspešné: {ex.Message}", ex);
				}

				// Both a fresh result and one fetched for a duplicate must pass EnsureAccepted
				// before the ticket is counted.
				registerResult.EnsureAccepted();

				if (isDuplicateRegistration) {
					try {
						await this.client.PrintRecordCopyByExternalIdAsync(this.settings.CashRegisterCode, externalId, cancellationToken)
							.ConfigureAwait(false);
					} catch (Exception ex) {
						// This throws before the report is updated, so the ticket is not counted
						// by this call even though it is registered remotely.
						throw new InvalidOperationException($"Tlač kópie už zaregistrovaného dokladu zlyhala.", ex);
					}
				}

				// IsSuccessful is compared with true, so a false or null value falls back to the
				// request's create date. Either timestamp is converted to local time.
				DateTime registrationDate = (registerResult.IsSuccessful == true)
					? registerResult.Response.ProcessDate.LocalDateTime
					: registerResult.Request.Data.CreateDate.LocalDateTime;
				// The ticket is counted only after acceptance and is then persisted. If the save
				// fails, the remote registration already exists, and a retry with the same ticket
				// takes the duplicate path above.
				IFiscalClosedRecordInfo closedRecordInfo = currentDsr.AddTicket(ticket, registrationDate);
				await this.currentDsrRepository.UpdateOrCreateAsync(this.fiscalName, currentDsr, cancellationToken)
					.ConfigureAwait(false);

				// This automatic copy runs after the report is saved, so a failure here is not
				// thrown: the ticket is already registered and counted, and a retry would count it
				// again through the duplicate path.
				if (this.settings.PrintTicketCopy) {
					try {
						await this.client.PrintRecordCopyByExternalIdAsync(this.settings.CashRegisterCode, externalId, cancellationToken)
							.ConfigureAwait(false);
					} catch (Exception) {
						// The ticket stays closed; a copy can still be printed on request.
					}
				}
				return closedRecordInfo;
			} finally {
				// Released in finally so that any exception from validation, registration or
				// saving still frees the lock for the next caller.
				this.currentDsrLock.Release();
			}
		}
		/// <summary>
		/// Builds print settings from the ticket form's printer name. For email, Body, Subject and
		/// To are read from the form options. For the POS printer, the logo address, drawer and
		/// logo flags are read as nullable values. Any other printer gets base options. Values are
		/// read with GetAsOrDefault, so a missing key leaves that option at its default.
		/// </summary>
		static RegisterReceiptPrintContext CreateRegisterReceiptPrintContext(TicketForm form, TicketFormOptions formOptions) {
			if (formOptions is null) {
				throw new ArgumentNullException(nameof(formOptions));
			}
			var printerName = form.GetPrinterName();
			PrintingOptions printingOptions;
			if (PrinterName.Equals(printerName, PrinterName.Email)) {
				printingOptions = new EmailPrintingOptions {
					Body = formOptions.GetAsOrDefault<string>(nameof(EmailPrintingOptions.Body)),
					Subject = formOptions.GetAsOrDefault<string>(nameof(EmailPrintingOptions.Subject)),
					To = formOptions.GetAsOrDefault<string>(nameof(EmailPrintingOptions.To)),
				};
			} else if (PrinterName.Equals(printerName, PrinterName.Pos)) {
				printingOptions = new PosPrintingOptions {
					LogoMemoryAddress = formOptions.GetAsOrDefault<byte?>(nameof(PosPrintingOptions.LogoMemoryAddress)),
					OpenDrawer = formOptions.GetAsOrDefault<bool?>(nameof(PosPrintingOptions.OpenDrawer)),
					PrintLogo = formOptions.GetAsOrDefault<bool?>(nameof(PosPrintingOptions.PrintLogo)),
				};
			} else {
				// Some Custom printer
				printingOptions = new PrintingOptions();
			}
			return new RegisterReceiptPrintContext(printerName, printingOptions);
		}
		/// <summary>
		/// Follows the same lock, load, time-limit check and save order as closing a ticket. The
		/// report is saved only after the transfer is registered and recorded.
		/// </summary>
		public async Task<IFiscalClosedRecordInfo> MakeDepositAsync(Money amount, CancellationToken cancellationToken) {
			await this.currentDsrLock.WaitAsync(cancellationToken)
				.ConfigureAwait(false);
			IFiscalClosedRecordInfo result;
			try {
				DailySalesReport currentDsr = await this.GetOrCreateCurrentDailySalesReportAsync(cancellationToken)
					.ConfigureAwait(false);
				this.EnsureDsrTimeLimit(currentDsr);
				// Registration transfer
				result = await MakeDepositImpl(currentDsr, amount, cancellationToken).ConfigureAwait(false);
				// Update DSR
				await this.currentDsrRepository.UpdateOrCreateAsync(this.fiscalName, currentDsr, cancellationToken)
					.ConfigureAwait(false);
			} finally {
				this.currentDsrLock.Release();
			}
			return result;
		}

		/// <summary>
		/// Shared with the daily close, so it neither locks nor saves, and callers must hold the
		/// lock and persist the report. Abs makes a deposit positive whatever the sign passed in:
		/// -50.00 and 50.00 both register and record 50.00.
		/// </summary>
		private async Task<IFiscalClosedRecordInfo> MakeDepositImpl(DailySalesReport currentDsr, Money amount, CancellationToken cancellationToken) {
			RecordId recordId = currentDsr.GetNextCashTransferId();
			amount = amount.Abs();

			DepositReceipt receipt;
			try {
				receipt = this.receiptFactory.CreateDepositReceipt(amount, recordId);
			} catch (Exception ex) {
				throw new InvalidOperationException($"Vytvorenie garleLia vkladu na odoslanie bolo neúspešné: {ex.Message}", ex);
			}
			RegisterReceiptResult registerResult;
			try {
				registerResult = await this.client.RegisterReceiptAsync(receipt, cancellationToken)
					.ConfigureAwait(false);
			} catch (Exception ex) {
				throw new InvalidOperationException($"Odoslanie garleLia vkladu bolo neúspešné: {ex.Message}", ex);
			}
			registerResult.EnsureAccepted();
			// Same date rule as for tickets: the service's process date when IsSuccessful is true,
			// otherwise the request's create date.
			DateTime registrationDate = (registerResult.IsSuccessful == true)
				? registerResult.Response.ProcessDate.LocalDateTime
				: registerResult.Request.Data.CreateDate.LocalDateTime;
			return currentDsr.AddCashTransfer(amount, registrationDate);
		}

		public async Task<IFiscalClosedRecordInfo> MakeWithdrawalAsync(Money amount, CancellationToken cancellationToken) {
			await this.currentDsrLock.WaitAsync(cancellationToken)
				.ConfigureAwait(false);
			IFiscalClosedRecordInfo result;
			try {
				DailySalesReport currentDsr = await this.GetOrCreateCurrentDailySalesReportAsync(cancellationToken).ConfigureAwait(false);
				this.EnsureDsrTimeLimit(currentDsr);
				// Registration transfer
				result = await MakeWithdrawalImpl(currentDsr, amount, cancellationToken).ConfigureAwait(false);
				// Update DSR
				await this.currentDsrRepository.UpdateOrCreateAsync(this.fiscalName, currentDsr, cancellationToken)
					.ConfigureAwait(false);
			} finally {
				this.currentDsrLock.Release();
			}
			return result;
		}
		/// <summary>
		/// Like MakeDepositImpl, this is called with the lock held, and the caller persists the
		/// report.
		/// </summary>
		private async Task<IFiscalClosedRecordInfo> MakeWithdrawalImpl(DailySalesReport currentDsr, Money amount, CancellationToken cancellationToken) {
			RecordId recordId = currentDsr.GetNextCashTransferId();
			// Must be negative
			amount = amount.Abs() * decimal.MinusOne;

			WithdrawReceipt receipt;
			try {
				receipt = this.receiptFactory.CreateWithdrawReceipt(amount, recordId);
			} catch (Exception ex) {
				throw new InvalidOperationException($"Vytvorenie garleLia výberu na odoslanie bolo neúspešné: {ex.Message}", ex);
			}
			RegisterReceiptResult registerResult;
			try {
				registerResult = await this.client.RegisterReceiptAsync(receipt, cancellationToken)
					.ConfigureAwait(false);
			} catch (Exception ex) {
				throw new InvalidOperationException($"Odoslanie garleLia výberu bolo neúspešné: {ex.Message}", ex);
			}
			registerResult.EnsureAccepted();
			DateTime registrationDate = (registerResult.IsSuccessful == true)
				? registerResult.Response.ProcessDate.LocalDateTime
				: registerResult.Request.Data.CreateDate.LocalDateTime;
			return currentDsr.AddCashTransfer(amount, registrationDate);
		}

		/// <summary>
		/// There is no time-limit check here, so the close still works when the report's limit has
		/// been exceeded.
		/// </summary>
		public async Task<IDailySalesReportFiscalInfoContext> DoDailySalesReportAsync(CancellationToken cancellationToken) {
			await this.currentDsrLock.WaitAsync(cancellationToken)
				.ConfigureAwait(false);
			try {
				DailySalesReport currentDsr = await this.GetOrCreateCurrentDailySalesReportAsync(cancellationToken).ConfigureAwait(false);
				var amountToBalance = currentDsr.GetAmountToBalance();
				// A positive balance is removed by a withdrawal, for example 120.00 becomes a
				// -120.00 transfer. A negative balance is topped up by a deposit, for example
				// -15.00 becomes 15.00. At zero nothing is registered.
				if (amountToBalance.Amount != decimal.Zero) {
					if (amountToBalance.Amount > decimal.Zero) {
						await this.MakeWithdrawalImpl(currentDsr, amountToBalance, cancellationToken).ConfigureAwait(false);
					} else {
						await this.MakeDepositImpl(currentDsr, amountToBalance, cancellationToken).ConfigureAwait(false);
					}
					// The balancing transfer is saved before closing, so it stays counted even if
					// closing, printing or deleting fails afterwards.
					await this.currentDsrRepository.UpdateOrCreateAsync(this.fiscalName, currentDsr, cancellationToken)
						.ConfigureAwait(false);
				}
				// The close takes its date from the same provider used when the report was
				// created.
				DailySalesReportFiscalInfoContext fiscalInfo = currentDsr.Close(this.currentDateProvider);
				if (this.settings.IsDailySalesReportPrintOutputEnabled) {
					await this.printService.PrintDailySalesReportAsync(currentDsr, cancellationToken)
						.ConfigureAwait(false);
				}
				// Removing the current copy makes the next operation create a new report through
				// GetOrCreateCurrentDailySalesReportAsync. A print failure above throws before
				// this delete runs.
				await this.currentDsrRepository.DeleteAsync(this.fiscalName, currentDsr.FiscalMemorySerialNumber, cancellationToken)
					.ConfigureAwait(false);
				return fiscalInfo;
			} finally {
				this.currentDsrLock.Release();
			}
		}

		/// <summary>
		/// The lock covers only reading the last id; the copy is printed after it is released.
		/// </summary>
		public async Task PrintLastTicketCopyAsync(CancellationToken cancellationToken) {
			RecordId id;
			await this.currentDsrLock.WaitAsync(cancellationToken).ConfigureAwait(false);
			try {
				id = await this.GetLastIdAsync(cancellationToken).ConfigureAwait(false);
				// A null id means no current report exists, for example straight after a daily
				// close, so there is no last ticket to copy.
				if (id == null) {
					throw new InvalidOperationException("Žiaden posledný účet nebol nájdený.");
				}
			} finally {
				this.currentDsrLock.Release();
			}
			await this.PrintTicketCopyAsync(id.DailySalesReportNumber, id.Number, cancellationToken)
				.ConfigureAwait(false);
		}
		/// <summary>
		/// Finds the stored ticket by report number and ticket number, then reprints through the
		/// client with the ticket Id, which is the same external id used at registration.
		/// </summary>
		public async Task PrintTicketCopyAsync(uint dsrNumber, uint ticketNumber, CancellationToken cancellationToken) {
			var ticket = await this.ticketRepository.FindTicketOrDefaultAsync(this.fiscalName, dsrNumber, ticketNumber, cancellationToken)
				.ConfigureAwait(false);
			if (ticket == null) {
				throw new InvalidOperationException($"Účet číslo {ticketNumber} v uzávierke číslo {dsrNumber} sa nenašiel.");
			}
			var externalId = ticket.Id;
			await this.client.PrintRecordCopyByExternalIdAsync(this.settings.CashRegisterCode, externalId, cancellationToken).ConfigureAwait(false);
		}
		public Task PrintNonfiscalRecordAsync(string text, CancellationToken cancellationToken) {
			return this.client.PrintNonfiscalRecordAsync(text, cancellationToken);
		}
		/// <summary>
		/// Goes through GetOrCreateCurrentDailySalesReportAsync, so with no current report an empty
		/// one is created and saved before printing.
		/// </summary>
		public async Task DoOverviewSalesReportAsync(CancellationToken cancellationToken) {
			DailySalesReport currentDsr = await this.GetOrCreateCurrentDailySalesReportAsync(cancellationToken).ConfigureAwait(false);
			await this.printService.PrintOverviewSalesReportAsync(currentDsr, cancellationToken).ConfigureAwait(false);
		}
		/// <summary>
		/// Each of the four interface overloads wraps its number or date range into an interval and
		/// passes on the report type.
		/// </summary>
		Task IFiscalDevice.DoDetailedIntervalSalesReportAsync(uint from, uint to, CancellationToken cancellationToken) {
			return this.PrintIntervalSalesReportAsync(new NumericInterval(from, to), IntervalSalesReportType.Detailed, cancellationToken);
		}
		Task IFiscalDevice.DoSummaryIntervalSalesReportAsync(uint from, uint to, CancellationToken cancellationToken) {
			return this.PrintIntervalSalesReportAsync(new NumericInterval(from, to), IntervalSalesReportType.Summary, cancellationToken);
		}
		Task IFiscalDevice.DoDetailedIntervalSalesReportAsync(DateTime from, DateTime to, CancellationToken cancellationToken) {
			return this.PrintIntervalSalesReportAsync(new DateTimeInterval(from, to), IntervalSalesReportType.Detailed, cancellationToken);
		}
		Task IFiscalDevice.DoSummaryIntervalSalesReportAsync(DateTime from, DateTime to, CancellationToken cancellationToken) {
			return this.PrintIntervalSalesReportAsync(new DateTimeInterval(from, to), IntervalSalesReportType.Summary, cancellationToken);
		}
		/// <summary>
		/// An interval with no closed reports throws instead of printing an empty report.
		/// </summary>
		private async Task PrintIntervalSalesReportAsync(NumericInterval interval, IntervalSalesReportType intervalSalesReportType, CancellationToken cancellationToken) {
			DailySalesReport[] salesReports = await this.dailySalesReportRepository.GetAsync(this.fiscalName, interval, cancellationToken)
				.ConfigureAwait(false);
			if (salesReports.Length == 0) {
				throw new InvalidOperationException(Resources.Messages.NoDailySalesReportFoundInSpecifiedInterval);
			}
			var collection = new IntervalSalesReports(interval, salesReports);
			await this.printService.PrintIntervalSalesReportAsync(collection, intervalSalesReportType, cancellationToken)
				.ConfigureAwait(false);
		}
		public async Task PrintIntervalSalesReportAsync(DateTimeInterval interval, IntervalSalesReportType intervalSalesReportType, CancellationToken cancellationToken) {
			DailySalesReport[] salesReports = await this.dailySalesReportRepository.GetAsync(this.fiscalName, interval, cancellationToken)
				.ConfigureAwait(false);
			if (salesReports.Length == 0) {
				throw new InvalidOperationException(Resources.Messages.NoDailySalesReportFoundInSpecifiedInterval);
			}
			var collection = new IntervalSalesReports(interval, salesReports);
			await this.printService.PrintIntervalSalesReportAsync(collection, intervalSalesReportType, cancellationToken)
				.ConfigureAwait(false);
		}
		/// <summary>
		/// Looks up a closed report by its number; the overload below looks one up by close date.
		/// </summary>
		public async Task PrintDailySalesReportCopyAsync(uint dsrNo, CancellationToken cancellationToken) {
			DailySalesReport salesReport = await this.dailySalesReportRepository.GetAsync(this.fiscalName, dsrNo, cancellationToken)
				.ConfigureAwait(false);
			if (salesReport == null) {
				throw new InvalidOperationException(string.Format(Resources.Messages.DailySalesReportWithNumberNotFoundFormat, dsrNo));
			}
			await this.printService.PrintDailySalesReportCopyAsync(salesReport, cancellationToken)
				.ConfigureAwait(false);
		}
		public async Task PrintDailySalesReportCopyAsync(DateTime dsrCloseDate, CancellationToken cancellationToken) {
			DailySalesReport salesReport = await this.dailySalesReportRepository.GetAsync(this.fiscalName, dsrCloseDate, cancellationToken)
				.ConfigureAwait(false);
			if (salesReport == null) {
				throw new InvalidOperationException(Resources.Messages.DailySalesReportNotFound);
			}
			await this.printService.PrintDailySalesReportCopyAsync(salesReport, cancellationToken)
				.ConfigureAwait(false);
		}
		public async Task PrintLastDailySalesReportCopyAsync(CancellationToken cancellationToken) {
			DailySalesReport salesReport = await this.dailySalesReportRepository.GetLastOrDefaultAsync(this.fiscalName, cancellationToken)
				.ConfigureAwait(false);
			if (salesReport == null) {
				throw new InvalidOperationException(Resources.Messages.DailySalesReportNotFound);
			}
			await this.printService.PrintDailySalesReportCopyAsync(salesReport, cancellationToken)
				.ConfigureAwait(false);
		}
		/// <summary>
		/// This overload always throws; copies can be printed only by report and ticket number.
		/// </summary>
		public Task PrintTicketCopyAsync(DateTime dsrCloseDate, uint ticketNo, CancellationToken cancellationToken) {
			throw new NotSupportedException("Táto operácia nie je zariadením podporovaná.");
		}
		public Task OpenCashDrawerAsync(CancellationToken cancellationToken) {
			return this.client.OpenDrawerAsync(cancellationToken);
		}
		public Task<string> GetCashRegisterCodeAsync(CancellationToken cancellationToken) {
			// The code comes from settings, so no client call is made.
			return Task.FromResult((string)this.settings.CashRegisterCode);
		}
		/// <summary>
		/// When the settings give no interval, no time limit is enforced.
		/// </summary>
		private void EnsureDsrTimeLimit(DailySalesReport currentDsr) {
			var dsrInterval = this.settings.GetDailySalesReportInterval();
			if (dsrInterval != null && currentDsr.IsTimeLimitExceeded(this.currentDateProvider, dsrInterval.Value)) {
				throw new InvalidOperationException("Je potrebné vykonať dennú uzávierku.");
			}
		}
		private async Task<RecordId> GetLastIdAsync(CancellationToken cancellationToken) {
			var fiscalMemorySerialNumber = await this.GetFiscalMemorySerialNumberAsync(cancellationToken)
				.ConfigureAwait(false);
			var dsr = await this.GetCurrentDailySalesReportOrDefaultAsync(fiscalMemorySerialNumber, cancellationToken)
				.ConfigureAwait(false);
			// The last ticket is taken to be number TicketsCount of the current report, for
			// example report 12 with 7 tickets gives RecordId(12, 7).
			return (dsr != null) ? new RecordId(dsr.Number, dsr.TicketsCount) : null;
		}
		/// <summary>
		/// Gets current opened daily sales report (dsr), or create a new one.
		/// The <see cref="DailySalesReport.Date"/> property is set to the current date of <see cref="currentDateProvider"/>
		/// The <see cref="DailySalesReport.Number"/> property is equals to last+1 dsr number or 1 if dsr does not exists.
		/// The <see cref="DailySalesReport.VatRates"/> property is loaded from the VAT rate repository.
		/// The <see cref="DailySalesReport.GrandTotal"/> property is the last dsr grand total or domestic currency with amount 0.00
		/// </summary>
		private async Task<DailySalesReport> GetOrCreateCurrentDailySalesReportAsync(CancellationToken cancellationToken) {
			// The serial number is asked from the client on every call, and the current report is
			// looked up by fiscal name and serial number together.
			string fiscalMemorySerialNumber = await this.GetFiscalMemorySerialNumberAsync(cancellationToken)
				.ConfigureAwait(false);
			DailySalesReport currentDsr = await this.GetCurrentDailySalesReportOrDefaultAsync(fiscalMemorySerialNumber, cancellationToken)
				.ConfigureAwait(false);
			if (currentDsr is null) {
				string domesticCurrencyLabel = await this.GetDomesticCurrencyLabel(cancellationToken)
					.ConfigureAwait(false);
				VatRates vatRates = await this.vatRateRepository.GetAllAsync(cancellationToken)
					.ConfigureAwait(false);
				var currentDate = this.currentDateProvider.GetCurrentDate();
				DailySalesReport lastDailySalesReport = await this.dailySalesReportRepository.GetLastOrDefaultAsync(this.fiscalName, cancellationToken)
					.ConfigureAwait(false);
				// Numbering continues from the last closed report, so 41 gives 42, and with none
				// stored the first report is 1. The grand total is carried over, or starts at zero
				// in the domestic currency.
				var nextDsrNumber = (lastDailySalesReport?.Number ?? 0) + 1;
				var grandTotal = lastDailySalesReport?.GrandTotal ?? new Money(decimal.Zero, domesticCurrencyLabel);
				currentDsr = DailySalesReport.CreateEmpty(
					nextDsrNumber,
					fiscalMemorySerialNumber,
					domesticCurrencyLabel,
					currentDate,
					vatRates,
					grandTotal);
				// The new report is saved at once, and the value returned by the repository is
				// what callers work on.
				currentDsr = await this.currentDsrRepository.UpdateOrCreateAsync(this.fiscalName, currentDsr, cancellationToken)
					.ConfigureAwait(false);
			}
			return currentDsr;
		}
		private Task<DailySalesReport> GetCurrentDailySalesReportOrDefaultAsync(string fiscalMemorySerialNumber, CancellationToken cancellationToken) {
			return this.currentDsrRepository.GetAsync(this.fiscalName, fiscalMemorySerialNumber, cancellationToken);
		}
		private async Task<string> GetFiscalMemorySerialNumberAsync(CancellationToken cancellationToken) {
			StorageInfo storageInfo;
			try {
				// Connection errors and all other failures are both turned into
				// InvalidOperationException with different messages, keeping the original as the
				// inner exception.
				storageInfo = await this.client.GetStorageInfoAsync(cancellationToken).ConfigureAwait(false);
			} catch (System.Net.Http.HttpRequestException ex) {
				throw new InvalidOperationException("Nepodarilo sa spojiť s Portos garleLia službou.", ex);
			} catch (Exception ex) {
				throw new InvalidOperationException($"Nepodarilo sa získať informáciu o garleLia službe: {ex.Message}", ex);
			}
			return storageInfo.Product.SerialNumber;
		}
		/// <summary>
		/// Gets domestic currency code
		/// </summary>
		private async Task<string> GetDomesticCurrencyLabel(CancellationToken cancellationToken) {
			var currency = await this.currencyRepository.GetDomestic(cancellationToken)
				.ConfigureAwait(false);
			// The domestic currency is needed only when a new report is created, so this throw can
			// block starting a report but not work on an existing one.
			if (currency == null) {
				throw new InvalidOperationException($"Nie je možné určiť peňažnú menu oznáčenú ako domácu.");
			}
			return currency.Label;
		}

		/// <summary>
		/// After disposal, any operation that waits on the semaphore fails.
		/// </summary>
		public void Dispose() {
			this.currentDsrLock.Dispose();
		}
	}
}
