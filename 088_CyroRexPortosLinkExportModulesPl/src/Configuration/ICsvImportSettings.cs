/*
 * Supplies import defaults and a matching option; PluDeltaCollection uses the default stock name
 * and the name-matching flag.
 */
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.Plus.Csv.Configuration
{
	public interface ICsvImportSettings
	{
		string DefaultStockName { get; }
		bool MatchByNameWhenPluCodeMissing { get; }
		byte DefaultVatCategory { get; }
		string DefaultArticleCategoryLabel { get; }
		string DefaultUnit { get; }
		PluType DefaultPluType { get; }
	}
}
