/*
 * Exposes whether a legacy settings migration is pending, raises an event carrying the new value
 * when that changes, and offers migrate and delete commands.
 */
using System;
using System.Windows.Input;

namespace CyroRex.PrismWpfApp.Modules.Configuration.ViewModels
{
    internal interface ILegacySettingsMigrationViewModel
    {
        event EventHandler<bool>? IsLegacySettingsMigrationPendingChanged;

        bool IsLegacySettingsMigrationPending { get; }

        ICommand MigrateCommand { get; }

        ICommand DeleteCommand { get; }
    }
}
