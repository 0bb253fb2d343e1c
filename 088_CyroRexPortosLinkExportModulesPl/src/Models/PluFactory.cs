/*
 * Builds new Plu instances from a currency label and import settings that the constructor checks
 * once. Each Create call returns a fresh instance with its own new code, endpoint and
 * price-history collections, so products made by one factory share none of these objects, while
 * the category, stock, type, unit and VAT defaults are read from the settings on every call.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.Plus.Csv.Configuration;
using CyroRex.Portos.Link.Infrastructure.Models.Synchronization;
using System;

namespace CyroRex.Portos.Link.ExportModules.Plus.Csv.Models
{
	/// <summary>
	/// Creates new products with the configured defaults, active, discountable and splittable,
	/// priced in the domestic currency.
	/// </summary>
	class PluFactory : IFactory<Plu>
	{
		readonly string domesticCurrencyLabel;
		readonly ICsvImportSettings settings;

		public PluFactory (string domesticCurrencyLabel, ICsvImportSettings settings)
		{
			// Whitespace labels are rejected here because every created price and stock value
			// inherits this currency.
			if (string.IsNullOrWhiteSpace (domesticCurrencyLabel))
			{
				throw new ArgumentException ("Invalid domestic currency label.", nameof (domesticCurrencyLabel));
			}

			this.domesticCurrencyLabel = domesticCurrencyLabel;

			// A null settings object fails here rather than at the first Create call, which reads
			// several defaults from it.
			this.settings = settings
				?? throw new ArgumentNullException (nameof (settings));
		}

		/// <summary>
		/// RetailPrice is the only money field built here. Code, Id, Name and the remaining value
		/// fields stay at their defaults for the caller to fill.
		/// </summary>
		public Plu Create () => new Plu ()
		{
			ArticleCategoryLabel = settings.DefaultArticleCategoryLabel,
			Code = default,
			Codes = new PluCodes (),
			Color = default,
			CourseNumber = default,
			Description = default,
			Id = default,
			IsActive = true,
			IsDiscountAllowed = true,
			IsPriceFixed = false,
			IsSplittable = true,
			LastPurchasePrice = default,
			MinStockQuantity = default,
			Name = default,
			OrderEndpointNames = new OrderEndpointNames (),
			PriceHistory = new PluPriceHistory (),
			Receipt = default,
			RetailPrice = new CyroRex.Math.Money (domesticCurrencyLabel),
			StockName = settings.DefaultStockName,
			StockQuantity = default,
			StockValue = default,
			Type = settings.DefaultPluType,
			Unit = settings.DefaultUnit,
			VatCategory = settings.DefaultVatCategory,
		};
	}
}
