/*
 * Sale module settings with setters, suited to binding a settings screen, plus a command for
 * changing the DBF directory path.
 */
using System.Windows.Input;

namespace CyroRex.Portos.Link.Modules.Sale.Configuration.ViewModels;

internal interface ISaleModuleSettingsViewModel
{
    bool IsModuleActive { get; set; }
    bool IsExportToCsvEnabled { get; set; }
    bool IsExportToDbfEnabled { get; set; }
    string DbfDirectoryPath { get; set; }
    ICommand ChangeDbfDirectoryPathCommand { get; }
}
