/*
 * Backs the editable sale settings section of the settings form. Prefill loads values from stored
 * settings, ResetToFactorySettings loads them from an empty DTO so its fallbacks apply, and BindTo
 * writes the current values into a patch under the "Sale" key. Each property setter passes
 * MarkAsDirty to SetProperty, and the directory command and legacy migration both go through the
 * DbfDirectoryPath setter.
 */
namespace CyroRex.Portos.Link.Modules.Sale.Configuration.ViewModels
{
	using System;
	using System.Windows.Input;
	using Microsoft.Extensions.Configuration;
	using CyroRex.Portos.Link.Modules.Sale.Configuration.Models;
	using CyroRex.PrismWpfApp.Abstractions.Configuration;
	using CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;
	using CyroRex.PrismWpfApp.Core.Validation;
	using CyroRex.PrismWpfApp.Modules.FileInteractivity.Abstractions;
	using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
	using CyroRex.PrismWpfApp.Modules.PortosApi.Shared.ViewModels;

	internal sealed class SaleModuleSettingsViewModel : AuthRequiredAppSettingsSectionForm, ISaleModuleSettingsViewModel, ISupportLegacyMigrationAppSettingsForm
	{
		#region Fields

		private bool isModuleActive;
		private bool isExportToCsvEnabled;
		private bool isExportToDbfEnabled;
		private string dbfDirectoryPath;
		private readonly IFileInteractionService fileInteractionService;
		#endregion

		public SaleModuleSettingsViewModel(IAuthManager authManager, IFileInteractionService fileInteractionService)
			: base(authManager, new SaleModuleSettingsViewModelValidator())
		{
			// Fields are assigned directly rather than through the properties so building the view
			// model does not call MarkAsDirty; the values match the DTO fallback constants.
			this.fileInteractionService = fileInteractionService ?? throw new ArgumentNullException(nameof(fileInteractionService));
			this.isModuleActive = true;
			this.isExportToCsvEnabled = true;
			this.isExportToDbfEnabled = false;
			this.dbfDirectoryPath = @"C:\SMSHOP\temp\EXPORT01.DBF";

			this.ChangeDbfDirectoryPathCommand = new Prism.Commands.DelegateCommand(this.OnChangeDbfDirectoryPath);
		}

		#region Properties

		public bool IsModuleActive { get => this.isModuleActive; set => this.SetProperty(ref this.isModuleActive, value, this.MarkAsDirty); }

		public bool IsExportToCsvEnabled { get => this.isExportToCsvEnabled; set => this.SetProperty(ref this.isExportToCsvEnabled, value, this.MarkAsDirty); }

		public bool IsExportToDbfEnabled { get => this.isExportToDbfEnabled; set => this.SetProperty(ref this.isExportToDbfEnabled, value, this.MarkAsDirty); }

		public string DbfDirectoryPath { get => this.dbfDirectoryPath; set => this.SetProperty(ref this.dbfDirectoryPath, value, this.MarkAsDirty); }

		public ICommand ChangeDbfDirectoryPathCommand { get; }

		#endregion

		public override string SectionTitle => "Export predaja";

		/// <summary>
		/// A cancelled or failed dialog leaves the path unchanged; on success the selected
		/// directory replaces it.
		/// </summary>
		private void OnChangeDbfDirectoryPath()
		{
			var dialogOpts = new SelectDirectoryDialogOptions($"Vyberte adresár pre export DBF súborov");
			var isSuccess = this.fileInteractionService.RaiseSelectDirectoryDialog(dialogOpts, out string? dirPath);
			if (isSuccess)
			{
				this.DbfDirectoryPath = dirPath;
			}
		}

		public override void Prefill(IReadOnlyAppSettings appSettings)
		{
			if (appSettings is null)
			{
				throw new ArgumentNullException(nameof(appSettings));
			}

			// The result is handed to the private overload below, which copies each value through
			// the property setters.
			var moduleSettings = appSettings.GetModuleSettings();

			this.Prefill(moduleSettings);
		}

		public override void ResetToFactorySettings()
		{
			// Every property of a new DTO is null, so reading it through ISaleModuleSettings gives
			// active true, CSV export true, DBF export false and the default path.
			var settingsDto = new SaleModuleSettingsDto();

			this.Prefill(settingsDto);
		}

		private void Prefill(ISaleModuleSettings moduleSettings)
		{
			this.IsModuleActive = moduleSettings.IsActive;
			this.IsExportToCsvEnabled = moduleSettings.IsExportToCsvEnabled;
			this.IsExportToDbfEnabled = moduleSettings.IsExportToDbfEnabled;
			this.DbfDirectoryPath = moduleSettings.DbfDirectoryPath;
		}

		public override void BindTo(IAppSettingsPatch patch)
		{
			if (patch is null) throw new ArgumentNullException(nameof(patch));

			// All flags are set here, so when these settings are read back the fallbacks can apply
			// only to the path, and only when it is null or blank.
			var settingsDto = new SaleModuleSettingsDto
			{
				IsActive = this.IsModuleActive,
				IsExportToCsvEnabled = this.IsExportToCsvEnabled,
				IsExportToDbfEnabled = this.IsExportToDbfEnabled,
				DbfDirectoryPath = this.DbfDirectoryPath
			};

			patch.ReplaceModuleSettings("Sale", settingsDto);
		}

		void ISupportLegacyMigrationAppSettingsForm.BindFromLegacySettings(IConfiguration configuration)
		{
			// Reads Modules:SMSHOP:SaleExportFilePath; a missing or blank value leaves the current
			// path, and the other settings are not touched by migration.
			var legacyDbfDirectoryPath = configuration.GetSection("Modules").GetSection("SMSHOP").GetValue<string?>("SaleExportFilePath", null);

			if (!string.IsNullOrWhiteSpace(legacyDbfDirectoryPath))
			{
				this.DbfDirectoryPath = legacyDbfDirectoryPath;
			}
		}

		/// <summary>
		/// Declares no rules, so validation adds no constraints to these fields.
		/// </summary>
		private class SaleModuleSettingsViewModelValidator : ValidatorBase<SaleModuleSettingsViewModel>
		{
			public SaleModuleSettingsViewModelValidator()
			{
			}
		}
	}
}
