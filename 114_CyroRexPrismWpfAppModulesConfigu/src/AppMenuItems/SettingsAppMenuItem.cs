/*
 * Provides the settings entry of the app menu, which navigates to the settings view and shows a
 * badge while a legacy settings migration is pending. The constructor sets the fixed title, icon,
 * sort hint and target, subscribes to the migration view model's change event, then applies the
 * current pending state once, so the badge is right before any change event fires.
 */
using CyroRex.PrismWpfApp.Modules.Configuration.Navigation;
using CyroRex.PrismWpfApp.Modules.Configuration.ViewModels;
using CyroRex.PrismWpfApp.Shared.AppMenuItems;
using Prism.Regions;
using System;

namespace CyroRex.PrismWpfApp.Modules.Configuration.AppMenuItems
{
    internal sealed class SettingsAppMenuItem : NavigationAppMenuItem
    {
        public SettingsAppMenuItem(
            IRegionManager regionManager,
            ILegacySettingsMigrationViewModel migrationViewModel)
            : base(regionManager)
        {
            Title = "Nastavenia";
            PackIconKind = MaterialDesignThemes.Wpf.PackIconKind.Cog.ToString();

            SortHint = 99990;

            Uri = new Uri(ViewNames.SettingsView, UriKind.Relative);

            migrationViewModel.IsLegacySettingsMigrationPendingChanged += OnIsLegacySettingsMigrationPendingChanged;

            HandleMigrationPendingState(migrationViewModel.IsLegacySettingsMigrationPending);
        }

        // The title does not change during the app lifetime.
        public override string Title { get; }

        private void OnIsLegacySettingsMigrationPendingChanged(object? sender, bool isMigrationPending)
        {
            HandleMigrationPendingState(isMigrationPending);
        }

        private void HandleMigrationPendingState(bool isMigrationPending)
        {
            // A pending migration gives a badge of 1; otherwise the badge is set to null, not 0.
            var number = isMigrationPending ? (uint)1 : default(uint?);
            BadgeNumber = number;
        }
    }
}
