/*
 * Drives the sale-export screen. Each of three commands asks for a target file through a save
 * dialog, then hands an export delegate to the shared ExportTicketsAsync routine. That routine
 * loads the selected tickets off the calling thread, runs the delegate and reports the outcome.
 * Which commands are enabled, and the default DBF folder, come from module settings: these are
 * read in the constructor and re-applied through a change callback. Navigating to the view makes
 * the report selector load its data, and navigating away clears its selection.
 */
using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.Sale.Configuration;
using CyroRex.Portos.Link.Modules.Sale.Configuration.Models;
using CyroRex.Portos.Link.Modules.Sale.Services.CSV;
using CyroRex.Portos.Link.Modules.Sale.Services.DBF;
using CyroRex.Portos.Link.Shared;
using CyroRex.Portos.Link.Shared.Controls;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Core.Navigation;
using CyroRex.PrismWpfApp.Modules.FileInteractivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using Microsoft.Extensions.Logging;
using Prism.Commands;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace CyroRex.Portos.Link.Modules.Sale.ViewModels;

internal sealed class SaleExportViewModel : JournalNavigationActiveAwareViewModelBase, ISaleExportViewModel, ISupportTitle, IDisposable
{
	private bool isExportToCsvEnabled;

	private bool isExportToDbfEnabled;

	private string? dbfDirectoryPath;

	private readonly IReadOnlyAppSettings appSettings;

	private readonly IInteractionService interactionService;

	private readonly IFileInteractionService fileInteractionService;

	private readonly ICsvExportService csvExportService;

	private readonly IDbfExportService dbfExportService;

	private readonly ILogger logger;

	/// <summary>
	/// Handle returned when ApplyModuleSettings is registered as the settings-change callback; it
	/// is released in Dispose.
	/// </summary>
	private readonly IDisposable appSettingsChangeToken;

	/// <summary>
	/// Makes a second Dispose call do nothing.
	/// </summary>
	private bool disposedValue;

	public SaleExportViewModel(
		ILoggerFactory loggerFactory,
		IReadOnlyAppSettings appSettings,
		IInteractionService interactionService,
		IFileInteractionService fileInteractionService,
		IDailySalesReportsSelector dsrSelector,
		ICsvExportService csvExportService,
		IDbfExportService dbfExportService
	)
	{
		// loggerFactory is used only to create the logger, so it is checked but not stored.
		_ = loggerFactory ?? throw new ArgumentNullException(nameof(loggerFactory));
		this.logger = loggerFactory.CreateLogger<SaleExportViewModel>();
		this.appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
		this.csvExportService = csvExportService ?? throw new ArgumentNullException(nameof(csvExportService));
		this.dbfExportService = dbfExportService ?? throw new ArgumentNullException(nameof(dbfExportService));
		this.interactionService = interactionService ?? throw new ArgumentNullException(nameof(interactionService));
		this.fileInteractionService = fileInteractionService ?? throw new ArgumentNullException(nameof(fileInteractionService));
		this.DsrSelector = dsrSelector ?? throw new ArgumentNullException(nameof(dsrSelector));

		// ObservesCanExecute ties each command's CanExecute to a settings flag, so changing the
		// flag enables or disables the matching command; both CSV commands share
		// IsExportToCsvEnabled.
		this.ExportTicketsToDbfCommand = new DelegateCommand(this.OnExportTicketsToDbf).ObservesCanExecute(() => this.IsExportToDbfEnabled);
		this.ExportTicketsToCsvCommand = new DelegateCommand(this.OnExportTicketsToCsv).ObservesCanExecute(() => this.IsExportToCsvEnabled);
		this.ExportPlusToCsvCommand = new DelegateCommand(this.OnExportPlusToCsv).ObservesCanExecute(() => this.IsExportToCsvEnabled);

		// The explicit call after registration loads the current values; the registered callback
		// runs the same method again later.
		this.appSettingsChangeToken = this.appSettings.GetModuleSettingsChangeToken(this.ApplyModuleSettings);
		this.ApplyModuleSettings();
	}

	public IDailySalesReportsSelector DsrSelector { get; }

	public bool IsExportToCsvEnabled
	{
		get => this.isExportToCsvEnabled;
		private set => this.SetProperty(ref this.isExportToCsvEnabled, value);
	}

	public bool IsExportToDbfEnabled
	{
		get => this.isExportToDbfEnabled;
		private set => this.SetProperty(ref this.isExportToDbfEnabled, value);
	}

	public ICommand ExportTicketsToDbfCommand { get; }

	public ICommand ExportTicketsToCsvCommand { get; }

	public ICommand ExportPlusToCsvCommand { get; }

	public string Title => "Export predaja";

	/// <summary>
	/// The flag setters go through SetProperty, which raises PropertyChanged, and that is what
	/// makes the observing commands re-query CanExecute.
	/// </summary>
	private void ApplyModuleSettings()
	{
		ISaleModuleSettings moduleSettings = this.appSettings.GetModuleSettings();
		this.IsExportToCsvEnabled = moduleSettings.IsExportToCsvEnabled;
		this.IsExportToDbfEnabled = moduleSettings.IsExportToDbfEnabled;
		this.dbfDirectoryPath = moduleSettings.DbfDirectoryPath;
	}

	private void OnExportTicketsToDbf()
	{
		// Only the DBF export presets InitialDirectory from settings; the CSV exports leave it
		// unset.
		var saveFileDialogOptions = new SaveFileDialogOptions("Zvoľte súbor pre export dokladov")
		{
			FileName = "PREDAJ.DBF",
			InitialDirectory = this.dbfDirectoryPath,
		}.AddDbfExtensionFilter();

		// Cancelling the dialog returns before any progress activity or ticket loading starts.
		if (!this.fileInteractionService.RaiseSaveFileDialog(saveFileDialogOptions, out var filePath))
		{
			return;
		}

		// The task is not awaited, and filePath is captured by the lambda; ExportTicketsAsync
		// catches every exception itself, so none reaches this handler.
		_ = this.ExportTicketsAsync(
			(IReadOnlyCollection<Ticket> tickets, CancellationToken ct) =>
				this.dbfExportService.ExportTicketsAsync(filePath, tickets, ct),
			filePath);
	}

	private void OnExportTicketsToCsv()
	{
		var saveFileDialogOptions = new SaveFileDialogOptions("Zvoľte súbor pre export dokladov")
		{
			FileName = "predaj-doklady.csv",
		}.AddCsvExtensionFilter();

		if (!this.fileInteractionService.RaiseSaveFileDialog(saveFileDialogOptions, out var filePath))
		{
			return;
		}

		_ = this.ExportTicketsAsync(
			(IReadOnlyCollection<Ticket> tickets, CancellationToken ct) =>
				this.csvExportService.ExportTicketsAsync(filePath, tickets, ct),
			filePath);
	}

	private void OnExportPlusToCsv()
	{
		var saveFileDialogOptions = new SaveFileDialogOptions("Zvoľte súbor pre export tovarov")
		{
			FileName = "predaj-tovary.csv",
		}.AddCsvExtensionFilter();

		if (!this.fileInteractionService.RaiseSaveFileDialog(saveFileDialogOptions, out var filePath))
		{
			return;
		}

		_ = this.ExportTicketsAsync(
			(IReadOnlyCollection<Ticket> tickets, CancellationToken ct) =>
				this.csvExportService.ExportPlusAsync(filePath, tickets, ct),
			filePath);
	}

	/// <summary>
	/// exportFn does the actual writing, given the loaded tickets and the token; filePath is used
	/// only for the snackbar's open-file action. Every exit path terminates the progress activity
	/// once.
	/// </summary>
	private async Task ExportTicketsAsync(Func<IReadOnlyCollection<Ticket>, CancellationToken, Task> exportFn, string filePath)
	{
		// The same source goes into the progress activity options, and its token flows to both the
		// ticket load and the export; the using disposes it when the method ends.
		using var cts = new CancellationTokenSource();
		var cancellationToken = cts.Token;

		// ConfigureAwait(true) resumes on the captured context, so the activity and notification
		// calls that follow run there.
		var activityToken = await this.interactionService.RaiseProgressActivityAsync(new ActivityOptions("Exportujem údaje", cancellationTokenSource: cts)).ConfigureAwait(true);

		try
		{
			var tickets = await Task.Run(() => this.DsrSelector.GetTicketsAsync(cancellationToken)).ConfigureAwait(true);
			// With no tickets, exportFn is never called and the user gets a notification instead
			// of a success message.
			if (tickets.Count == 0)
			{
				activityToken.TerminateActivity();
				_ = this.interactionService.RaiseNotificationAsync(
					new NotificationOptions(
						"Nenašli sa žiadne účty.",
						"Upravte rozsah denných uzávierok a zopakujte akciu znova."));
				return;
			}

			await Task.Run(() => exportFn(tickets, cancellationToken)).ConfigureAwait(true);
			activityToken.TerminateActivity();
			_ = this.interactionService.RaiseSnackbarAsync(
				SnackbarOptions.WithFileOpenAction(
					$"Údaje z {tickets.Count.ToPluralizedString("1 účtu", null, "{0} účtov", null)} boli úspešne exportované",
					filePath,
					"Otvoriť"));
		}
		catch (OperationCanceledException)
		{
			// Cancellation ends the activity silently, with no log entry and no error
			// notification.
			activityToken.TerminateActivity();
		}
		catch (Exception ex)
		{
			// Other failures are logged and shown to the user.
			activityToken.TerminateActivity();
			this.logger.LogError(ex, "Nastala chyba pri exportovaní údajov.");
			_ = this.interactionService.RaiseNotificationAsync(
				new NotificationOptions(
					"Nastala chyba pri exportovaní údajov.",
					ex));
		}
	}

	public override void OnNavigatedTo(NavigationContext navigationContext)
	{
		base.OnNavigatedTo(navigationContext);
		// Runs after the base handler so the selector's data is loaded when the screen is shown.
		this.DsrSelector.EnsureDataLoaded();
	}

	public override void OnNavigatedFrom(NavigationContext navigationContext)
	{
		base.OnNavigatedFrom(navigationContext);
		// The selection does not carry over to the next visit.
		this.DsrSelector.ClearSelection();
	}

	#region IDisposable

	private void Dispose(bool disposing)
	{
		if (!this.disposedValue)
		{
			if (disposing)
			{
				this.appSettingsChangeToken.Dispose();
			}

			this.disposedValue = true;
		}
	}

	public void Dispose()
	{
		this.Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}

	#endregion
}
