/*
 * Holds the outcome of a CSV import as mutable counters of created and updated records per entity
 * kind, plus the collected warnings. The interface exposes these read-only. GetTotalCount adds up
 * every counter.
 */
using CyroRex.Portos.Link.Infrastructure.Models;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.ExportModules.Plus.Csv.Models
{
	class CsvImportResult : ICsvImportResult
	{
		public CsvImportResult ()
		{
			// Warnings is get-only, so this one instance collects every warning for the result's
			// lifetime.
			Warnings = new Warnings ();
		}

		public uint CreatedArticleCategoriesCount { get; set; }
		public uint UpdatedArticleCategoriesCount { get; set; }
		public uint CreatedOrderEndpointsCount { get; set; }
		public uint UpdatedOrderEndpointsCount { get; set; }
		public uint CreatedPlusCount { get; set; }
		public uint UpdatedPlusCount { get; set; }
		public uint CreatedStocksCount { get; set; }
		public uint UpdatedStocksCount { get; set; }
		public uint IncomePlusCount { get; set; }
		public uint OutcomePlusCount { get; set; }
		public Warnings Warnings { get; }
		IReadOnlyCollection<Warning> ICsvImportResult.Warnings => Warnings;
	}

	public static class ICsvImportResultExtensions
	{
		/// <summary>
		/// Adds up all ten counters as uint, and warnings do not count. For example, 3 created and
		/// 2 updated PLUs with everything else 0 gives 5.
		/// </summary>
		public static uint GetTotalCount (this ICsvImportResult self)
		{
			return self.CreatedArticleCategoriesCount
				+ self.UpdatedArticleCategoriesCount
				+ self.CreatedOrderEndpointsCount
				+ self.UpdatedOrderEndpointsCount
				+ self.CreatedPlusCount
				+ self.UpdatedPlusCount
				+ self.CreatedStocksCount
				+ self.UpdatedStocksCount
				+ self.IncomePlusCount
				+ self.OutcomePlusCount;
		}
	}
}
