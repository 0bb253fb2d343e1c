using CyroRex.PrismWpfApp.Modules.Configuration.Models;
using System.Windows.Input;

namespace CyroRex.PrismWpfApp.Modules.Configuration.ViewModels.Mocks;

/// <remarks>
/// Must be internal: <seealso cref="https://prismlibrary.com/docs/wpf/interactivity/custom-addins.html#view-model-mocking"/>
/// </remarks>
internal class SettingsViewModelMock : ISettingsViewModel
{
	/// <summary>
	/// Declared for the interface; nothing here raises it, even when IsActive is set.
	/// </summary>
	public event EventHandler? IsActiveChanged;

	public IAppSettingsSectionFormCollection? Forms { get; set; }

	public ICommand? GoBackCommand { get; set; }

	public ICommand? SaveSettingsCommand { get; set; }

	public ICommand? ResetToFactorySettingsCommand { get; set; }

	public ICommand? ResetSectionToFactorySettingsCommand { get; set; }

	public bool IsActive { get; set; }
}
