using System;
using CyroRex.Portos.Link.Shared.DashboardMenu;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using Microsoft.Extensions.Logging;
using Prism.Regions;

namespace CyroRex.Portos.Link.Modules.Customers.MenuItems
{
    /// <summary>
    /// Dashboard entry that opens the customer accounts screen.
    /// </summary>
    internal sealed class CustomersDashboardMenuItem : NavigationDashboardMenuItem
    {
        public CustomersDashboardMenuItem(
            IRegionManager regionManager,
            IInteractionService interactionService,
            ILoggerFactory loggerFactory)
            : base(regionManager, interactionService, loggerFactory)
        {
        }

        /// <summary>
        /// Same title as the module's settings section.
        /// </summary>
        public override string Title { get; } = "Zákaznícke účty";

        public override string Description { get; } = "Exportuje, importuje alebo vymaže zákaznícke účty.";

        /// <summary>
        /// The relative URI names the view the dashboard navigates to when the entry is chosen.
        /// </summary>
        public override Uri Uri { get; } = new Uri("CustomerExportView", UriKind.Relative);
    }
}
