/*
 * Writes a SaleStats snapshot to an .xlsx workbook with SpreadsheetLight. The first sheet holds a
 * title, the filters in effect and summary counts. Three more sheets hold Excel tables of revenue,
 * cost, profit, margin and rabat per analytical group, per article category within a group, and
 * per PLU together with its receipt-item composition. ExportSaleStats validates the input, builds
 * the sheets in a fixed order through the Add* helpers, auto-fits each sheet up to the column a
 * helper returns, and saves. Each table helper moves an ITableFactory cursor through the header
 * and rows, then wraps the filled range in a table with a totals row.
 */
namespace CyroRex.Portos.Link.ExportModules.SaleStats.Services.Export
{
	using Microsoft.Extensions.Logging;
	using CyroRex.mPOS.Core.Models;
	using CyroRex.Portos.Link.ExportModules.SaleStats.Models;
	using CyroRex.SpreadsheetLightExtensions;
	using SpreadsheetLight;
	using System;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;

	internal sealed class SaleStatsExportService : ISaleStatsExportService
	{
		private readonly ILogger logger;

		public SaleStatsExportService(ILoggerFactory loggerFactory)
		{
			if (loggerFactory is null)
				throw new ArgumentNullException(nameof(loggerFactory));

			this.logger = loggerFactory.CreateLogger<SaleStatsExportService>();
		}

		/// <summary>
		/// Runs the synchronous export on the thread pool. The token only stops the work from
		/// starting if it is already cancelled; it does not interrupt an export already running.
		/// </summary>
		Task ISaleStatsExportService.ExportSaleStatsAsync(SaleStats stats, string filePath, CancellationToken cancellationToken)
		{
			return Task.Run(() => this.ExportSaleStats(stats, filePath), cancellationToken);
		}

		private void ExportSaleStats(SaleStats stats, string xlsxFilePath)
		{
			if (stats is null)
				throw new ArgumentNullException(nameof(stats));

			if (String.IsNullOrWhiteSpace(xlsxFilePath))
				throw new ArgumentException("Invalid file path.", nameof(xlsxFilePath));

			// Path.GetExtension returns an empty string for a path with no extension, so such a
			// path is rejected. Lowercasing first means ".XLSX" is accepted too.
			if (Path.GetExtension(xlsxFilePath).ToLowerInvariant() != ".xlsx")
				throw new ArgumentException("XLSX file format expected.", nameof(xlsxFilePath));

			//
			// Document
			//
			SLDocument doc = new SLDocument();
			doc.DocumentProperties.Title = "Štatistiky predaja";

			//
			// Document header
			//
			CellReference currentTopLeftCell = CellReference.TopLeft;

			// The title is merged across the first two columns of the first sheet.
			doc.MergeWorksheetCells(currentTopLeftCell, currentTopLeftCell.NextColumn());
			doc.SetCellValue(currentTopLeftCell, "Štatistiky predaja");
			doc.SetCellStyle(currentTopLeftCell, new SLStyle() { Font = new SLFont() { FontSize = 18 } });

			//
			// Filter section
			//
			CellReference topLeftCell = currentTopLeftCell.AddLines(2).StartOfLine();
			// The filter section starts two rows below the title, at the first column. The helper
			// returns its last written cell, and only that cell's column is used, as the auto-fit
			// bound.
			CellReference bottomRightCell = this.AddFilterSection(doc, stats, topLeftCell);
			doc.AutoFitColumn(0, (int)bottomRightCell.Column);

			//
			// "Trzby_podla_druhu" SHEET
			//
			doc.AddWorksheet("Trzby_podla_druhu");
			topLeftCell = CellReference.TopLeft;
			bottomRightCell = this.AddAnalyticalGroupsTable(doc, stats, topLeftCell);
			doc.AutoFitColumn(0, (int)bottomRightCell.Column);

			//
			// "Trzby_podla_tovarovej_skupiny" SHEET
			//
			doc.AddWorksheet("Trzby_podla_tovarovej_skupiny");
			topLeftCell = CellReference.TopLeft;
			bottomRightCell = this.AddArticleCategoriesTable(doc, stats, topLeftCell);
			doc.AutoFitColumn(0, (int)bottomRightCell.Column);

			//
			// "Trzby_podla_tovaru" SHEET
			//
			doc.AddWorksheet("Trzby_podla_tovaru");
			topLeftCell = CellReference.TopLeft;
			bottomRightCell = this.AddPlusTable(doc, stats, topLeftCell);
			doc.AutoFitColumn(0, (int)bottomRightCell.Column);

			//
			// SAVE TO FILE
			//
			try
			{
				// The parent directory is created first so that a path into a folder that does not
				// exist yet can still be saved. CreateDirectory does nothing when the folder
				// already exists.
				Directory.CreateDirectory(Directory.GetParent(xlsxFilePath).FullName);
				doc.SaveAs(xlsxFilePath);

				this.logger.LogInformation("Sale stats exported to file {filePath}", xlsxFilePath);
			}
			catch (IOException ex)
			{
				throw new InvalidOperationException("Údaje nebolo možné exportovať do súboru. Uistite sa, že zvolený súbor nie je otvorený v inej aplikácii.", ex);
			}
		}

		/// <summary>
		/// Lays out label/value pairs in two columns: first the filters from stats.Options, then a
		/// blank row, then the summary counts. Returns the value cell of the last count row, which
		/// lies in the second column.
		/// </summary>
		private CellReference AddFilterSection(SLDocument doc, SaleStats stats, CellReference topLeftCell)
		{
			CellReference currentTopLeftCell = topLeftCell;
			ISaleStatsOptions options = stats.Options;

			//
			// Filters section
			//
			doc.SetCellValue(currentTopLeftCell, "Použité filtre");
			doc.SetCellStyle(currentTopLeftCell, new SLStyle() { Font = new SLFont() { FontSize = 14 } });
			doc.MergeWorksheetCells(currentTopLeftCell, currentTopLeftCell.NextColumn());
			currentTopLeftCell = currentTopLeftCell.StartOfNextLine();

			doc.SetCellValue(currentTopLeftCell, "Dátum od:");
			// A missing date bound leaves its value cell empty. A present bound is converted to
			// local time before formatting.
			if (options.DateFrom.HasValue)
			{
				string str = options.DateFrom.Value.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss");
				doc.SetCellValue(currentTopLeftCell.NextColumn(), str);
			}
			currentTopLeftCell = currentTopLeftCell.StartOfNextLine();

			doc.SetCellValue(currentTopLeftCell, "Dátum do:");
			if (options.DateTo.HasValue)
			{
				string str = options.DateTo.Value.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss");
				doc.SetCellValue(currentTopLeftCell.NextColumn(), str);
			}
			currentTopLeftCell = currentTopLeftCell.StartOfNextLine();

			doc.SetCellValue(currentTopLeftCell, "Fiskálne tlačiarne:");
			// "?.Count > 0" is false for both a null and an empty collection, so either case shows
			// the placeholder text.
			string fiscalPrintersFilter = options.FiscalNames?.Count > 0 ? String.Join(", ", options.FiscalNames.ToArray()) : "(všetky)";
			doc.SetCellValue(currentTopLeftCell.NextColumn(), fiscalPrintersFilter);
			currentTopLeftCell = currentTopLeftCell.StartOfNextLine();

			doc.SetCellValue(currentTopLeftCell, "Typy skladových pohybov:");
			string stockTransfersFilter = options.Types?.Count > 0 ? String.Join(", ", options.Types.Select(i => i.GetDescription()).ToArray()) : "(všetky)";
			doc.SetCellValue(currentTopLeftCell.NextColumn(), stockTransfersFilter);

			// Two line advances leave one blank row between the filters and the summary heading.
			currentTopLeftCell = currentTopLeftCell.StartOfNextLine();
			currentTopLeftCell = currentTopLeftCell.StartOfNextLine();
			doc.SetCellValue(currentTopLeftCell, "Sumárne údaje");
			doc.SetCellStyle(currentTopLeftCell, new SLStyle() { Font = new SLFont() { FontSize = 14 } });
			doc.MergeWorksheetCells(currentTopLeftCell, currentTopLeftCell.NextColumn());
			currentTopLeftCell = currentTopLeftCell.StartOfNextLine();

			doc.SetCellValue(currentTopLeftCell, "Počet dokladov:");
			currentTopLeftCell = currentTopLeftCell.NextColumn();
			doc.SetNumericCellValue(currentTopLeftCell, stats.TicketsCount, "#");

			currentTopLeftCell = currentTopLeftCell.StartOfNextLine();
			doc.SetCellValue(currentTopLeftCell, "Počet položiek skladových pohybov:");
			currentTopLeftCell = currentTopLeftCell.NextColumn();
			doc.SetNumericCellValue(currentTopLeftCell, stats.StockTransferItemsCount, "#");

			currentTopLeftCell = currentTopLeftCell.StartOfNextLine();
			doc.SetCellValue(currentTopLeftCell, "Počet skladových pohybov:");
			currentTopLeftCell = currentTopLeftCell.NextColumn();
			doc.SetNumericCellValue(currentTopLeftCell, stats.StockTransfersCount, "#");

			return currentTopLeftCell;
		}

		/// <summary>
		/// Writes one seven-column row per non-empty analytical group under the given header, then
		/// turns the range into a table with totals. Returns the cell one row below the last data
		/// cell; the caller reads only its column.
		/// </summary>
		private CellReference AddAnalyticalGroupsTable(SLDocument doc, SaleStats stats, CellReference topLeftCell)
		{
			if (doc is null)
				throw new ArgumentNullException(nameof(doc));

			if (stats is null)
				throw new ArgumentNullException(nameof(stats));

			if (topLeftCell is null)
				throw new ArgumentNullException(nameof(topLeftCell));

			string[] headerCells = new[]
			{
				"Druhové zaradenie",
				"Tržby bez DPH",
				"Tržby s DPH",
				"Náklady bez DPH",
				"Zisk",
				"Marža (%)",
				"Rabat (%)"
			};

			ITableFactory factory = doc.CreateTableFactory(topLeftCell, headerCells);

			// Empty groups are filtered out first, so groups.Count and the last-row check below
			// refer to the filtered list.
			var groups = stats.Groups.Where(g => !g.IsEmpty()).ToList();
			for (int i = 0; i < groups.Count; i++)
			{
				ISaleStatsAnalyticalGroup group = groups[i];

				var revenueNoVat = group.GetRevenueWithoutVat();
				var revenueVat = group.GetRevenueWithVat();
				var cost = group.GetCostWithoutVat();
				var profit = group.GetProfit();
				var margin = group.GetProfitMargin();
				var rabat = group.GetRabat();

				doc.SetCellValue(factory.CurrentCell, group.Name);
				doc.SetNumericCellValue(factory.GetNextCell(), revenueNoVat.Amount, "#,##0.00");
				doc.SetNumericCellValue(factory.GetNextCell(), revenueVat.Amount, "#,##0.00");
				doc.SetNumericCellValue(factory.GetNextCell(), cost.Amount, "#,##0.00");
				doc.SetNumericCellValue(factory.GetNextCell(), profit.Amount, "#,##0.00");

				// The margin and rabat cells are moved to even when the value is null. The cell
				// stays blank and the following columns stay aligned.
				CellReference cell = factory.GetNextCell();
				if (margin.HasValue)
				{
					doc.SetNumericCellValue(cell, margin.Value, "0.00%");
				}

				cell = factory.GetNextCell();
				if (rabat.HasValue)
				{
					doc.SetNumericCellValue(cell, rabat.Value, "0.00%");
				}

				// A new row opens only between groups, so CurrentCell ends on the last written
				// cell, which becomes the table's bottom-right corner. For example, three groups
				// give three rows and two GetNextRow calls.
				if (i + 1 != groups.Count)
				{
					factory.GetNextRow();
				}
			}

			CellReference bottomRightCell = factory.CurrentCell;
			var totalsOnTable = doc.CreateTable(topLeftCell, bottomRightCell);
			totalsOnTable.HasTotalRow = true;
			// By header position, the label sits under the first column and sums sit under columns
			// 2 to 5, the two revenue columns, cost and profit. Margin and rabat get no total.
			totalsOnTable.SetTotalRowLabel(1, "Spolu");
			totalsOnTable.SetTotalRowFunction(2, SLTotalsRowFunctionValues.Sum);
			totalsOnTable.SetTotalRowFunction(3, SLTotalsRowFunctionValues.Sum);
			totalsOnTable.SetTotalRowFunction(4, SLTotalsRowFunctionValues.Sum);
			totalsOnTable.SetTotalRowFunction(5, SLTotalsRowFunctionValues.Sum);
			doc.InsertTable(totalsOnTable);

			return bottomRightCell.NextLine();
		}

		/// <summary>
		/// Same layout as the group table, but with one row per non-empty article category of each
		/// non-empty group. The group name repeats on every row, and the category description and
		/// label fill columns 2 and 3.
		/// </summary>
		private CellReference AddArticleCategoriesTable(SLDocument doc, SaleStats stats, CellReference topLeftCell)
		{
			if (doc is null)
				throw new ArgumentNullException(nameof(doc));

			if (stats is null)
				throw new ArgumentNullException(nameof(stats));

			if (topLeftCell is null)
				throw new ArgumentNullException(nameof(topLeftCell));

			string[] headerCells = new[]
			{
				"Druhové zaradenie",
				"Tovarová skupina",
				"Označenie tovarovej skupiny",
				"Tržby bez DPH",
				"Tržby s DPH",
				"Náklady bez DPH",
				"Zisk",
				"Marža (%)",
				"Rabat (%)"
			};

			ITableFactory factory = doc.CreateTableFactory(topLeftCell, headerCells);

			var groups = stats.Groups.Where(g => !g.IsEmpty()).ToList();
			for (int i = 0; i < groups.Count; i++)
			{
				ISaleStatsAnalyticalGroup group = groups[i];
				var articleCategories = group.ArticleCategories.Where(ac => !ac.IsEmpty()).ToList();

				for (int j = 0; j < articleCategories.Count; j++)
				{
					SaleStatsAnalyticalGroupArticleCategory articleCategory = articleCategories[j];
					var revenueNoVat = articleCategory.GetRevenueWithoutVat();
					var revenueVat = articleCategory.GetRevenueWithVat();
					var cost = articleCategory.GetCostWithoutVat();
					var profit = articleCategory.GetProfit();
					var margin = articleCategory.GetProfitMargin();
					var rabat = articleCategory.GetRabat();

					doc.SetCellValue(factory.CurrentCell, group.Name);
					doc.SetCellValue(factory.GetNextCell(), articleCategory.Description);
					doc.SetCellValue(factory.GetNextCell(), articleCategory.Label);
					doc.SetNumericCellValue(factory.GetNextCell(), revenueNoVat.Amount, "#,##0.00");
					doc.SetNumericCellValue(factory.GetNextCell(), revenueVat.Amount, "#,##0.00");
					doc.SetNumericCellValue(factory.GetNextCell(), cost.Amount, "#,##0.00");
					doc.SetNumericCellValue(factory.GetNextCell(), profit.Amount, "#,##0.00");

					CellReference cell = factory.GetNextCell();
					if (margin.HasValue)
					{
						doc.SetNumericCellValue(cell, margin.Value, "0.00%");
					}

					cell = factory.GetNextCell();
					if (rabat.HasValue)
					{
						doc.SetNumericCellValue(cell, rabat.Value, "0.00%");
					}

					// A new row opens after every category except the last one of the last group.
					// For example, groups with 2 and 1 categories give 3 rows and 2 GetNextRow
					// calls.
					if (!(i + 1 == groups.Count && j + 1 == articleCategories.Count))
					{
						factory.GetNextRow();
					}
				}
			}

			//
			// Total
			//
			CellReference bottomRightCell = factory.CurrentCell;
			var totalsOnTable = doc.CreateTable(topLeftCell, bottomRightCell);
			totalsOnTable.HasTotalRow = true;
			totalsOnTable.SetTotalRowLabel(1, "Spolu");
			// The sums move to columns 4 to 7 because the two category columns come before the
			// figures.
			totalsOnTable.SetTotalRowFunction(4, SLTotalsRowFunctionValues.Sum);
			totalsOnTable.SetTotalRowFunction(5, SLTotalsRowFunctionValues.Sum);
			totalsOnTable.SetTotalRowFunction(6, SLTotalsRowFunctionValues.Sum);
			totalsOnTable.SetTotalRowFunction(7, SLTotalsRowFunctionValues.Sum);
			doc.InsertTable(totalsOnTable);

			return bottomRightCell.NextLine();
		}

		/// <summary>
		/// Writes one 17-column row per PLU of each non-empty category in each non-empty group, and
		/// after each PLU one row per receipt item. The PLUs themselves are not filtered for
		/// emptiness. Returns the last written cell without moving down a line; the caller uses
		/// only its column.
		/// </summary>
		private CellReference AddPlusTable(SLDocument doc, SaleStats stats, CellReference topLeftCell)
		{
			if (doc is null)
				throw new ArgumentNullException(nameof(doc));

			if (stats is null)
				throw new ArgumentNullException(nameof(stats));

			if (topLeftCell is null)
				throw new ArgumentNullException(nameof(topLeftCell));

			string[] headerCells = new[]
			{
				"Druhové zaradenie",
				"Tovarová skupina",
				"Označenie tovarovej skupiny",
				"Názov tovaru",
				"Číselný kód tovaru",
				"Sklad tovaru",
				"Názov suroviny",
				"Číselný kód suroviny",
				"Sklad suroviny",
				"Množstvo tovaru",
				"Množstvo suroviny",
				"Tržby bez DPH",
				"Tržby s DPH",
				"Náklady bez DPH",
				"Zisk",
				"Marža (%)",
				"Rabat (%)"
			};

			ITableFactory factory = doc.CreateTableFactory(topLeftCell, headerCells);

			var groups = stats.Groups.Where(g => !g.IsEmpty()).ToList();
			for (int i = 0; i < groups.Count; i++)
			{
				ISaleStatsAnalyticalGroup group = groups[i];
				var articleCategories = group.ArticleCategories.Where(ac => !ac.IsEmpty()).ToList();

				for (int j = 0; j < articleCategories.Count; j++)
				{
					SaleStatsAnalyticalGroupArticleCategory articleCategory = articleCategories[j];
					var plus = articleCategory.Plus;

					for (int k = 0; k < plus.Count; k++)
					{
						SaleStatsPlu plu = plus[k];

						doc.SetCellValue(factory.CurrentCell, group.Name);
						doc.SetCellValue(factory.GetNextCell(), articleCategory.Description);
						doc.SetCellValue(factory.GetNextCell(), articleCategory.Label);
						doc.SetCellValue(factory.GetNextCell(), plu.Name);
						doc.SetCellValue(factory.GetNextCell(), plu.PluId.Code);
						doc.SetCellValue(factory.GetNextCell(), plu.PluId.StockName);
						// Columns 7 to 9 hold receipt-item identity and stay blank on a PLU row.
						// The next value written goes to column 10, the PLU quantity.
						factory.GetNextCell();
						factory.GetNextCell();
						factory.GetNextCell();
						doc.SetNumericCellValue(factory.GetNextCell(), plu.TotalQuantity.Amount, "#,##0.00");
						// Column 11, the receipt-item quantity, stays blank on a PLU row.
						factory.GetNextCell();
						doc.SetNumericCellValue(factory.GetNextCell(), plu.TotalRevenueWithoutVat.Amount, "#,##0.00");
						doc.SetNumericCellValue(factory.GetNextCell(), plu.TotalRevenueWithVat.Amount, "#,##0.00");

						// Cost is written only for PLUs of type StockItem. For other types the
						// cell is still moved past, so profit stays in column 15.
						if (plu.PluType == mPOS.Core.Models.PluType.StockItem)
						{
							doc.SetNumericCellValue(factory.GetNextCell(), plu.GetCostWithoutVat().Amount, "#,##0.00");
						}
						else
						{
							factory.GetNextCell();
						}

						doc.SetNumericCellValue(factory.GetNextCell(), plu.GetProfit().Amount, "#,##0.00");

						var margin = plu.GetProfitMargin();
						var cell = factory.GetNextCell();
						if (margin.HasValue)
						{
							doc.SetNumericCellValue(cell, margin.Value, "0.00%");
						}

						var rabat = plu.GetRabat();
						cell = factory.GetNextCell();
						if (rabat.HasValue)
						{
							doc.SetNumericCellValue(cell, rabat.Value, "0.00%");
						}

						//
						// Export PLU receipt items (composition)
						//
						var receiptItems = plu.ReceiptItems;
						// GetNextRow comes before each receipt item because the PLU row, or the
						// previous item row, did not advance. Each item row repeats the group,
						// category and PLU identity.
						for (int n = 0; n < receiptItems.Count; n++)
						{
							factory.GetNextRow();
							SaleStatsPluReceiptItem pluSale = receiptItems[n];

							doc.SetCellValue(factory.CurrentCell, group.Name);
							doc.SetCellValue(factory.GetNextCell(), articleCategory.Description);
							doc.SetCellValue(factory.GetNextCell(), articleCategory.Label);
							doc.SetCellValue(factory.GetNextCell(), plu.Name);
							doc.SetCellValue(factory.GetNextCell(), plu.PluId.Code);
							doc.SetCellValue(factory.GetNextCell(), plu.PluId.StockName);
							doc.SetCellValue(factory.GetNextCell(), pluSale.Name);
							doc.SetCellValue(factory.GetNextCell(), pluSale.PluId.Code);
							doc.SetCellValue(factory.GetNextCell(), pluSale.PluId.StockName);
							// An item row puts its name, code and stock in columns 7 to 9, its
							// quantity in column 11 and its purchase price in the cost column, 14.
							// The trailing skips carry the cursor to column 17, so when this is
							// the last row, CurrentCell is the table's bottom-right corner.
							factory.GetNextCell();
							doc.SetNumericCellValue(factory.GetNextCell(), pluSale.TotalQuantity.Amount, "#,##0.00");
							factory.GetNextCell();
							factory.GetNextCell();
							doc.SetNumericCellValue(factory.GetNextCell(), pluSale.TotalPurchasePriceWithoutVat.Amount, "#,##0.00");
							factory.GetNextCell();
							factory.GetNextCell();
							factory.GetNextCell();
						}

						// No new row opens after the last PLU of the last category of the last
						// group. For example, a single PLU with two receipt items gives three rows
						// and two GetNextRow calls.
						if (!(i + 1 == groups.Count && j + 1 == articleCategories.Count && k + 1 == plus.Count))
						{
							factory.GetNextRow();
						}
					}
				}
			}

			//
			// Total
			//
			CellReference bottomRightCell = factory.CurrentCell;
			var totalsOnTable = doc.CreateTable(topLeftCell, bottomRightCell);
			totalsOnTable.HasTotalRow = true;
			totalsOnTable.SetTotalRowLabel(1, "Spolu");
			// The sums cover columns 10 to 15. Item rows leave column 10 blank and PLU rows leave
			// column 11 blank, so the two quantity totals count PLU quantities and receipt-item
			// quantities separately. Revenue in columns 12 and 13 comes only from PLU rows.
			totalsOnTable.SetTotalRowFunction(10, SLTotalsRowFunctionValues.Sum);
			totalsOnTable.SetTotalRowFunction(11, SLTotalsRowFunctionValues.Sum);
			totalsOnTable.SetTotalRowFunction(12, SLTotalsRowFunctionValues.Sum);
			totalsOnTable.SetTotalRowFunction(13, SLTotalsRowFunctionValues.Sum);
			totalsOnTable.SetTotalRowFunction(14, SLTotalsRowFunctionValues.Sum);
			totalsOnTable.SetTotalRowFunction(15, SLTotalsRowFunctionValues.Sum);
			doc.InsertTable(totalsOnTable);

			return bottomRightCell;
		}
	}
}
