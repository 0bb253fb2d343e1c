using System.Windows.Input;

namespace CyroRex.PrismWpfApp.Modules.Configuration.ViewModels.Mocks;

/// <remarks>
/// Must be internal: <seealso cref="https://prismlibrary.com/docs/wpf/interactivity/custom-addins.html#view-model-mocking"/>
/// </remarks>
internal sealed class LegacySettingsMigrationViewModelMock : ILegacySettingsMigrationViewModel
{
	/// <summary>
	/// True by default so the designer shows the banner with its buttons.
	/// </summary>
	public bool IsLegacySettingsMigrationPending { get; set; } = true;

	/// <summary>
	/// Never raised; present only to satisfy the interface.
	/// </summary>
	public event EventHandler<bool>? IsLegacySettingsMigrationPendingChanged;

	public ICommand? MigrateCommand { get; set; }

	public ICommand? DeleteCommand { get; set; }
}
