/*
 * Read-only view of an import outcome: how many article categories, order endpoints, PLUs and
 * stocks were created or updated, the income and outcome PLU counts, and the warnings collected.
 */
using CyroRex.Portos.Link.Infrastructure.Models;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.ExportModules.Plus.Csv.Models
{
	public interface ICsvImportResult
	{
		uint CreatedArticleCategoriesCount { get; }
		uint UpdatedArticleCategoriesCount { get; }
		uint CreatedOrderEndpointsCount { get; }
		uint UpdatedOrderEndpointsCount { get; }
		uint CreatedPlusCount { get; }
		uint UpdatedPlusCount { get; }
		uint CreatedStocksCount { get; }
		uint UpdatedStocksCount { get; }
		uint IncomePlusCount { get; }
		uint OutcomePlusCount { get; }
		IReadOnlyCollection<Warning> Warnings { get; }
	}
}
