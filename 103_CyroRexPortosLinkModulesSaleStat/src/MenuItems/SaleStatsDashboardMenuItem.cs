/*
 * Dashboard menu entry for the sale statistics module. It supplies a fixed Slovak title and
 * description and the relative navigation target "SaleStatsView". The region manager, interaction
 * service and logger factory pass unchanged to NavigationDashboardMenuItem, which does the
 * navigation.
 */
using Microsoft.Extensions.Logging;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.Portos.Link.Shared.DashboardMenu;
using Prism.Regions;
using System;

namespace CyroRex.Portos.Link.Modules.SaleStats.MenuItems
{
    internal class SaleStatsDashboardMenuItem : NavigationDashboardMenuItem
    {
        public override string Title { get; } = "Štatistiky predaja";
        public override string Description { get; } = "Exportuje štatistiky predaja obsahujúce rozpis trižeb a nákladov podľa tovarových skupín a tovarov.";
        public override Uri Uri { get; } = new Uri("SaleStatsView", UriKind.Relative);

        public SaleStatsDashboardMenuItem(IRegionManager regionManager, IInteractionService interactionService, ILoggerFactory loggerFactory)
            : base(regionManager, interactionService, loggerFactory) { }
    }
}
