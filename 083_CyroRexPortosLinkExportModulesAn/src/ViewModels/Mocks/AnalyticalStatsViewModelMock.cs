/*
 * Supplies fixed sample data through the same interface as the real view model: two groups of
 * three categories each and a single daily sales report. Stats builds a new object on every read,
 * and its amounts stay at their starting values because nothing is added. It always reports loaded
 * and not loading. Fiscals and the commands are plain settable properties that stay null unless
 * assigned.
 */
namespace CyroRex.Portos.Link.ExportModules.AnalyticalStats.ViewModels.Mocks
{
    using System.Collections.Generic;

    using Prism.Commands;

    using CyroRex.mPOS.Core.Models;
    using CyroRex.Portos.Link.ExportModules.AnalyticalStats.Models;

    internal class AnalyticalStatsViewModelMock : IAnalyticalStatsViewModel
    {
        public AnalyticalGroupStats Stats
        {
            get
            {
                var analyticalGroups = new AnalyticalGroups
                {
                    new AnalyticalGroup { ArticleCategories = new List<string> {"PIV","NEA","ALK" }, Name = "Bar" },
                    new AnalyticalGroup { ArticleCategories = new List<string> {"POL","JED","PIZ" }, Name = "Kuchyňa" }
                };

                // No AddAmount calls follow, so both groups show only the amount created from the
                // currency label.
                var groupAmounts = new AnalyticalGroupAmounts(analyticalGroups, "EUR");

                var dsrs =
                    new List<DailySalesReport>
                    {
                        new DailySalesReport
                        {
                            Number = 123,
                            FiscalName = "Sirk",
                            OpenDate = System.DateTime.Now
                        }
                    }
                    .ToArray();

                return new AnalyticalGroupStats(groupAmounts, dsrs, System.DateTime.Now);
            }
        }

        public bool AreStatsLoaded => true;

        public bool AreStatsLoading => false;

        public List<Fiscal> Fiscals { get; set; }

        public AsyncDelegateCommand CalculateStatsCommand { get; set; }

        public AsyncDelegateCommand CopyStatsCommand { get; set; }

        public AsyncDelegateCommand<Fiscal> PrintStatsCommand { get; set; }
    }
}
