/*
 * Renders AnalyticalGroupStats as plain text, which is used both for the clipboard and for
 * nonfiscal printing. The output has the timestamp, one line per group amount sorted by group
 * name, one line per included daily sales report, and a closing rule line. Dates are converted to
 * local time and formatted with the current UI culture.
 */
namespace CyroRex.Portos.Link.ExportModules.AnalyticalStats.Models
{
    using System;
    using System.Linq;
    using System.Text;
    using CyroRex.mPOS.Core.Models;
    using CyroRex.Math;

    internal static class AnalyticalGroupStatsExtensions
    {
        public static string GetTextOutput(this AnalyticalGroupStats self)
        {
            var sb = new StringBuilder();

            // Sorting by name makes the listing independent of the configured order and of the
            // order in which ad hoc groups were appended.
            var amounts = self.Amounts.OrderBy(i => i.AnalyticalGroup.Name); ;
            var dailySalesReports = self.DailySalesReports;

            var cultureInfo = System.Threading.Thread.CurrentThread.CurrentUICulture;

            var dateTime = self.DateTime.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss", cultureInfo);
            sb.AppendLine(dateTime);
            sb.AppendLine();

            sb.AppendLine("Obrat podľa analytickej skupiny");
            sb.AppendLine("---------------------------------------");
            foreach (var amount in amounts)
            {
                var categoryLabel = amount.AnalyticalGroup.Name;
                var totalAmount = amount.Amount;
                var line = $"{categoryLabel}: {totalAmount}";
                sb.AppendLine(line);
            }
            sb.AppendLine();

            sb.AppendLine("Denné uzávierky zahrnuté v štatistike");
            sb.AppendLine("---------------------------------------");
            foreach (var dsr in dailySalesReports)
            {
                var openDate = dsr.OpenDate.ToLocalTime().ToString("dd.MM. HH:mm", cultureInfo);
                // Each report line shows its fiscal name, its report number and its opening date
                // without the year.
                var line = $"{dsr.FiscalName}, DU č.{dsr.Number}, od {openDate}";
                sb.AppendLine(line);
            }
            sb.AppendLine();


            sb.AppendLine("=======================================");

            return sb.ToString();
        }
    }
}
