/*
 * Read-only sale module settings: an activation flag, CSV and DBF export switches, and a DBF
 * directory path.
 */
namespace CyroRex.Portos.Link.Modules.Sale.Configuration.Models;

internal interface ISaleModuleSettings
{
    bool IsActive { get; }
    bool IsExportToCsvEnabled { get; }
    bool IsExportToDbfEnabled { get; }
    string DbfDirectoryPath { get; }
}
