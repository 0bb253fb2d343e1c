/*
 * Backs the banner that offers to take over settings from a legacy configuration file. The pending
 * state is asked from the migration service once, at construction, and only this class clears it
 * afterwards. Both commands can run only while migration is pending. Migrating fills each form
 * that supports legacy migration, saves all forms, backs up the legacy file and clears the flag.
 * Deleting asks for confirmation, then does the same backup and clear. Failures in either path are
 * logged and shown to the user as a notification.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Modules.Configuration.LegacySettingsMigration;
using CyroRex.PrismWpfApp.Modules.Configuration.Models;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using Prism.Commands;
using System.Windows.Input;

namespace CyroRex.PrismWpfApp.Modules.Configuration.ViewModels;

/// <remarks>
/// Must be internal (according to Prism help: PRISM0005)
/// </remarks>
internal sealed class LegacySettingsMigrationViewModel :
	ViewModelBase,
	ILegacySettingsMigrationViewModel
{
	private readonly IInteractionService interactionService;
	private readonly ILegacySettingsMigrationService migrationService;
	private readonly ILogger logger;
	private readonly IAppSettingsSectionFormCollection formsCollection;
	private bool isLegacySettingsMigrationPending;

	public LegacySettingsMigrationViewModel(
		IAppSettingsSectionFormCollection formsCollection,
		IInteractionService interactionService,
		ILegacySettingsMigrationService migrationService,
		ILoggerFactory loggerFactory)
	{
		this.formsCollection = formsCollection ?? throw new ArgumentNullException(nameof(formsCollection));
		this.interactionService = interactionService ?? throw new ArgumentNullException(nameof(interactionService));
		this.migrationService = migrationService ?? throw new ArgumentNullException(nameof(migrationService));
		logger = loggerFactory.CreateLogger<LegacySettingsMigrationViewModel>();

		// Read once; later changes in the legacy file are not picked up by this instance.
		this.isLegacySettingsMigrationPending = migrationService.IsMigrationPending();

		// ObservesCanExecute re-raises CanExecuteChanged whenever IsLegacySettingsMigrationPending
		// notifies, so clearing the flag disables both commands.
		MigrateCommand = new DelegateCommand(OnMigrate, CanMigrate)
			.ObservesCanExecute(() => IsLegacySettingsMigrationPending);
		DeleteCommand = new DelegateCommand(OnDelete, CanDelete)
			.ObservesCanExecute(() => IsLegacySettingsMigrationPending);
	}

	public bool IsLegacySettingsMigrationPending
	{
		get => isLegacySettingsMigrationPending;
		private set => SetProperty(ref isLegacySettingsMigrationPending, value, IsLegacySettingsMigrationPendingChanged);
	}

	public DelegateCommand MigrateCommand { get; }

	public DelegateCommand DeleteCommand { get; }

	ICommand ILegacySettingsMigrationViewModel.MigrateCommand => MigrateCommand;

	ICommand ILegacySettingsMigrationViewModel.DeleteCommand => DeleteCommand;

	public event EventHandler<bool>? IsLegacySettingsMigrationPendingChanged;

	/// <summary>
	/// async void command handler; the try/catch keeps failures in the body from escaping to the
	/// caller.
	/// </summary>
	private async void OnMigrate()
	{
		try
		{
			var legacyConfiguration = migrationService.GetLegacyConfiguration();

			// Only forms implementing the legacy-migration interface take values from the legacy
			// configuration.
			var migratableForms = formsCollection.Items
				.OfType<ISupportLegacyMigrationAppSettingsForm>()
				.ToList();

			foreach (var form in migratableForms)
			{
				form.BindFromLegacySettings(legacyConfiguration);
			}

			// SaveAll also writes disabled forms and those without legacy support, with whatever
			// values they hold.
			formsCollection.SaveAll();

			// Backup follows a successful save. If reading or saving throws, the legacy file stays
			// and the flag stays true, so migration can be retried.
			migrationService.BackupLegacyConfiguration();
			IsLegacySettingsMigrationPending = false;

			await interactionService.RaiseSnackbarAsync("Nastavenia boli úspešne prevzaté a uložené.").ConfigureAwait(true);
		}
		catch (Exception ex)
		{
			LoggerExtensions.LogError(logger, ex, "Pri spracovaní pôvodného konfiguračného súboru nastala chyba.");
			var options = new NotificationOptions("Pri spracovaní pôvodného konfiguračného súboru nastala chyba.", ex);
			await interactionService.RaiseNotificationAsync(options).ConfigureAwait(true);
		}
	}

	private bool CanMigrate() => IsLegacySettingsMigrationPending;

	private async void OnDelete()
	{
		try
		{
			// Ask for confirmation
			var options = new ConfirmationOptions(
				"Vymazanie pôvodného konfiguračného súboru",
				"Naozaj si prajete vymazať pôvodný konfiguračný súbor?",
				confirmButton: "Áno, vymazať");

			var result = await interactionService.RaiseConfirmationAsync(options).ConfigureAwait(true);
			// Any answer other than Yes leaves the legacy file and the pending flag untouched.
			if (result != ConfirmationButtons.Yes)
			{
				return;
			}

			// Deleting goes through the same backup call used after migration, so the file is
			// moved aside, not removed outright.
			migrationService.BackupLegacyConfiguration();
			IsLegacySettingsMigrationPending = false;
		}
		catch (Exception ex)
		{
			LoggerExtensions.LogError(logger, ex, "Pri odstraňovaní pôvodného konfiguračného súboru nastala chyba.");
			var options = new NotificationOptions("Pri odstraňovaní pôvodného konfiguračného súboru nastala chyba.", ex);
			await interactionService.RaiseNotificationAsync(options).ConfigureAwait(true);
		}
	}

	private bool CanDelete() => IsLegacySettingsMigrationPending;
}
