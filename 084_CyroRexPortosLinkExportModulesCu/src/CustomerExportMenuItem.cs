/*
 * Builds the menu entry for customer-account export and import, taking its sort position and
 * active flag from module settings. Its target view name matches the name under which the view is
 * registered.
 */
using CyroRex.Portos.Link.ExportModules.Customers.Configuration;
using CyroRex.Portos.Link.ExportModules.Customers.Views;
using CyroRex.Portos.Link.Infrastructure.Models;
using System;

namespace CyroRex.Portos.Link.ExportModules.Customers;
internal sealed class CustomerExportMenuItem : IMenuItem
{
    public CustomerExportMenuItem(ICustomerModuleSettings settings)
    {
        if (settings == null)
            throw new ArgumentNullException(nameof(settings));

        // These values are copied once at construction, so later changes to settings do not reach
        // this item.
        SortHint = settings.SortHint;
        IsActive = settings.IsActive;
    }

    public string Title { get; } = "Zákaznícke účty";
    public string Description { get; } = "Export a import zákazníckych účtov v systéme PORTOS.";
    public string TargetViewName { get; } = nameof(CustomerExportView);

    public int SortHint { get; }

    public bool IsActive { get; }
}
