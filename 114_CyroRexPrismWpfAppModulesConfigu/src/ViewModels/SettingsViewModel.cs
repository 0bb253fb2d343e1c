/*
 * Drives the settings page. It fills the shared forms collection from stored settings on
 * navigation, saves the enabled forms, and resets forms to factory values. Leaving the page or
 * closing the app with unsaved edits brings up a save-changes prompt. The closing subscription and
 * the appSettings.Changed handler are attached in OnNavigatedTo and removed in OnNavigatedFrom, so
 * they exist only while the page is shown. RaiseSaveChangesPromptIfDirtyAsync is shared by the
 * navigation guard and the closing handler.
 */
using CyroRex.PrismWpfApp.Modules.Configuration.Interactivity;
using CyroRex.PrismWpfApp.Modules.Configuration.Models;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;
using CyroRex.PrismWpfApp.Abstractions.Events;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfExtensions.Helpers;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System.Windows.Input;

namespace CyroRex.PrismWpfApp.Modules.Configuration.ViewModels;

/// <remarks>
/// Must be internal (according to Prism help: PRISM0005)
/// </remarks>
internal sealed class SettingsViewModel : 
	JournalNavigationActiveAwareViewModelBase,
	ISettingsViewModel
{
	/// <summary>
	/// Token returned by Subscribe; disposing it in OnNavigatedFrom ends the closing subscription.
	/// </summary>
	private IDisposable? appClosingEventSubscription;
	private readonly IAppSettings appSettings;
	private readonly IInteractionService interactionService;
	private readonly IEventAggregator eventAggregator;

	public SettingsViewModel(
		IAppSettings appSettings,
		IInteractionService interactionService,
		IAppSettingsSectionFormCollection forms,
		IEventAggregator eventAggregator)
	{
		this.appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
		this.interactionService = interactionService ?? throw new ArgumentNullException(nameof(interactionService));
		this.Forms = forms ?? throw new ArgumentNullException(nameof(forms));
		this.eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));

		this.GoBackCommand = new DelegateCommand(this.NavigateBack);
		// Save re-queries CanSaveSettings whenever Forms notifies HasInvalidEditableItem, so it
		// stays disabled while any enabled form has errors.
		this.SaveSettingsCommand = new DelegateCommand(this.OnSaveSettings, this.CanSaveSettings)
			.ObservesProperty(() => this.Forms.HasInvalidEditableItem);
		this.ResetToFactorySettingsCommand = new DelegateCommand(this.OnResetToFactorySettings);
		this.ResetSectionToFactorySettingsCommand =
			new DelegateCommand<IAppSettingsSectionForm>(this.OnResetSectionToFactorySettings);
	}

	public IAppSettingsSectionFormCollection Forms { get; }

	public ICommand GoBackCommand { get; }

	public DelegateCommand SaveSettingsCommand { get; }

	ICommand ISettingsViewModel.SaveSettingsCommand => this.SaveSettingsCommand;

	public ICommand ResetToFactorySettingsCommand { get; }

	public ICommand ResetSectionToFactorySettingsCommand { get; }

	private void OnAppSettingsChanged(object? sender, IReadOnlyAppSettings settings)
	{
		// The refill goes through DispatcherHelper.InvokeOnUI, not straight from the thread that
		// raised Changed.
		DispatcherHelper.InvokeOnUI(() =>
		{
			this.PrefillFormsWithSavedAppSettings();
		});
	}

	/// <summary>
	/// Refills every form from the current appSettings, including disabled forms.
	/// </summary>
	private void PrefillFormsWithSavedAppSettings()
	{
		var settings = this.appSettings;
		foreach (var form in this.Forms.Items)
		{
			form.PrefillAndMarkAsPristine(settings);
		}
	}

	private async Task OnPreviewAppClosing(PreviewApplicationClosingEventArgs e, CancellationToken cancellationToken)
	{
		// Takes part only when settings section is active (displayed). Otherwise, do nothing!
		if (!IsActive)
		{
			return;
		}

		var canContinue = await this.RaiseSaveChangesPromptIfDirtyAsync().ConfigureAwait(true);
		if (!canContinue)
		{
			// Closing is cancelled when the user picks Cancel in the save prompt or the save fails.
			e.CancelApplicationClosing();
		}
	}

	private void OnSaveSettings()
	{
		// SaveSettings catches its own errors; after a failed save the page stays with the edits.
		if (!this.SaveSettings())
		{
			return;
		}

		// Refills from the stored settings before going back, so the forms hold what was just
		// saved.
		this.PrefillFormsWithSavedAppSettings();
		this.NavigateBack();
	}

	private bool CanSaveSettings() => !this.Forms.HasInvalidEditableItem;

	/// <summary>
	/// Resets every form, including disabled ones, without saving; nothing is stored until a later
	/// save. The snackbar task is not awaited.
	/// </summary>
	private void OnResetToFactorySettings()
	{
		foreach (var form in this.Forms.Items)
		{
			form.ResetToFactorySettings();
		}

		_ = this.interactionService.RaiseSnackbarAsync("Nastavenia boli vrátené do východzích hodnôt.");
	}

	/// <summary>
	/// A null parameter is ignored.
	/// </summary>
	private void OnResetSectionToFactorySettings(IAppSettingsSectionForm? sectionForm)
	{
		sectionForm?.ResetToFactorySettings();
	}

	/// <summary>
	/// Returns true on success and false after reporting the exception message. Only enabled forms
	/// are saved, and neither message task is awaited.
	/// </summary>
	private bool SaveSettings()
	{
		try
		{
			this.Forms.SaveEditableForms();
			_ = this.interactionService.RaiseSnackbarAsync("Nastavenia boli uložené.");
			return true;
		}
		catch (Exception ex)
		{
			var options = new NotificationOptions("Nastavenia sa nepodarilo uložiť", ex.Message);
			_ = this.interactionService.RaiseNotificationAsync(options);
			return false;
		}
	}

	public override void OnNavigatedTo(NavigationContext navigationContext)
	{
		base.OnNavigatedTo(navigationContext);

		this.PrefillFormsWithSavedAppSettings();

		this.appClosingEventSubscription = this.eventAggregator
			.GetEvent<PreviewApplicationClosingEvent>()
			.Subscribe(this.OnPreviewAppClosing);

		this.appSettings.Changed += this.OnAppSettingsChanged;
	}

	/// <summary>
	/// Traces: not dirty returns true without a prompt; Cancel returns false; Yes with a failed
	/// save returns false and keeps the edits; Yes with a successful save, or No, refills the forms
	/// and returns true.
	/// </summary>
	private async Task<bool> RaiseSaveChangesPromptIfDirtyAsync()
	{
		if (!this.Forms.IsDirty)
		{
			return true;
		}

		var result = await this.interactionService.RaiseSaveChangesPromptAsync().ConfigureAwait(true);
		// Cancel means stay on the page. Yes saves, and No ("Zahodiť zmeny") discards. In every case
		// except Cancel and a failed save the forms are refilled from stored settings before leaving.
		if (result == ConfirmationButtons.Cancel)
		{
			return false;
		}

		if (result == ConfirmationButtons.Yes && !this.SaveSettings())
		{
			return false;
		}

		// For No, this refill is what discards the unsaved edits.
		this.PrefillFormsWithSavedAppSettings();

		return true;
	}

	/// <summary>
	/// Navigation away goes ahead only when the prompt helper returns true.
	/// </summary>
	protected override Task<bool> ConfirmNavigationRequestAsync(NavigationContext navigationContext) =>
		this.RaiseSaveChangesPromptIfDirtyAsync();

	public override void OnNavigatedFrom(NavigationContext navigationContext)
	{
		base.OnNavigatedFrom(navigationContext);

		// The null-conditional covers the case where no subscription was made. The handler is
		// detached so later settings changes no longer refill the forms.
		this.appClosingEventSubscription?.Dispose();
		this.appSettings.Changed -= this.OnAppSettingsChanged;
	}
}
