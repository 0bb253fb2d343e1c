/*
 * Backs the settings form for the server connection. Prefill loads values through the defaulting
 * interface, so nulls arrive as defaults. The user then edits the three bound properties, which
 * the nested FluentValidation rules check. BindTo writes the values back by replacing the whole
 * "Api" section in a patch. ResetToFactorySettings takes the same Prefill path with an empty DTO.
 * The legacy migration hook runs against an older configuration layout and overwrites only the
 * values present there.
 */
using FluentValidation;
using Microsoft.Extensions.Configuration;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;
using CyroRex.PrismWpfApp.Core.Validation;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Shared.ViewModels;
using System.Security.Principal;

namespace CyroRex.Portos.POS.Modules.Api.Configuration.ViewModels;

internal sealed class ApiModuleSettingsViewModel : AuthRequiredAppSettingsSectionForm, IApiModuleSettingsViewModel, ISupportLegacyMigrationAppSettingsForm
{
	private class ApiModuleSettingsViewModelValidator : ValidatorBase<ApiModuleSettingsViewModel>
	{
		public ApiModuleSettingsViewModelValidator()
		{
			RuleFor(m => m.ServerUrl)
				.Matches(@"^http(s?)\:\/\/[0-9a-zA-Z]([-.\w]*[0-9a-zA-Z])*(:(0-9)*)*(\/?)([a-zA-Z0-9\-\.\?\,\'\/\\\+&amp;%\$#_]*)?$")
				.WithMessage("Adresa musí mať formát protokolu, adresy a portu, napríklad http://localhost:3000");

			RuleFor(m => m.DeviceName)
				.NotEmpty()
				.WithMessage("Prosím uveďte názov zariadenia.");
		}
	}

	private string? serverUrl;
	public string? ServerUrl
	{
		get => serverUrl;
		set => SetProperty(ref serverUrl, value);
	}

	private string? deviceName;
	public string? DeviceName
	{
		get => deviceName;
		set => SetProperty(ref deviceName, value);
	}

	private bool notificationsEnabled;
	public bool NotificationsEnabled
	{
		get => notificationsEnabled;
		set => SetProperty(ref notificationsEnabled, value);
	}

	public ApiModuleSettingsViewModel(IAuthManager authManager) : base(authManager, new ApiModuleSettingsViewModelValidator())
	{
	}

	public override string SectionTitle => "Spojenie so serverom";

	/// <summary>
	/// Returns true only when the current user is not authenticated.
	/// </summary>
	protected override bool GetIsEnabled(IPortosPrincipal user)
	{
		return !user.Identity.IsAuthenticated;
	}

	public override void Prefill(IReadOnlyAppSettings appSettings)
	{
		if (appSettings is null)
		{
			throw new ArgumentNullException(nameof(appSettings));
		}

		var moduleSettings = appSettings.GetModuleSettings();
		Prefill(moduleSettings);
	}

	public override void ResetToFactorySettings()
	{
		// A DTO whose properties are all null yields the defaults through the interface. These are
		// the default URL, the module's DefaultDeviceName and notifications enabled.
		Prefill(new ApiModuleSettingsDto());
	}

	/// <summary>
	/// Values are read through IApiModuleSettings, so none of the three properties is set to null
	/// from here.
	/// </summary>
	private void Prefill(IApiModuleSettings moduleSettings)
	{
		NotificationsEnabled = moduleSettings.Notifications.Enabled;
		ServerUrl = moduleSettings.ServerUrl;
		DeviceName = moduleSettings.DeviceName;
	}

	public override void BindTo(IAppSettingsPatch patch)
	{
		if (patch is null)
		{
			throw new ArgumentNullException(nameof(patch));
		}

		// The form values go into nullable DTO fields. A null ServerUrl or DeviceName is stored as
		// null and reads back later as the default.
		var moduleSettingsDto = new ApiModuleSettingsDto()
		{
			Notifications = new NotificationSettingsDto()
			{
				Enabled = NotificationsEnabled
			},
			ServerUrl = ServerUrl,
			DeviceName = DeviceName,
		};

		patch.ReplaceModuleSettings("Api", moduleSettingsDto);
	}

	/// <summary>
	/// Binds form data from old configuration section.
	/// </summary>
	void ISupportLegacyMigrationAppSettingsForm.BindFromLegacySettings(Microsoft.Extensions.Configuration.IConfiguration configuration)
	{
		// Each legacy value overrides the current one only when present, so blank strings and a
		// missing Active flag leave what Prefill set.
		var apiUrlSection = configuration.GetValue<string>("ApiUrl");
		if (!string.IsNullOrWhiteSpace(apiUrlSection))
		{
			ServerUrl = apiUrlSection;
		}

		var deviceNameSection = configuration.GetValue<string>("DeviceName");
		if (!string.IsNullOrWhiteSpace(deviceNameSection))
		{
			DeviceName = deviceNameSection;
		}

		// The old flag sits at Modules:Notification:Active, outside the Api section.
		var notificationSection = configuration.GetSection("Modules").GetSection("Notification");
		var active = notificationSection.GetValue<bool?>("Active");
		if (active.HasValue)
		{
			NotificationsEnabled = active.Value;
		}
	}
}
