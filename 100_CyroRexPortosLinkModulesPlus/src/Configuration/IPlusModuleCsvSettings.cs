/*
 * Read-only CSV flags that PlusModuleCsvSettingsViewModel.Prefill copies into its import and
 * export switches.
 */
using FluentValidation;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Configuration;

internal interface IPlusModuleCsvSettings
{
    bool IsExportEnabled { get; }

    bool IsImportEnabled { get; }
}
