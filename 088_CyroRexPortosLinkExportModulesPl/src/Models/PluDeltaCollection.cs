/*
 * Turns parsed CSV rows into PLU deltas. For each row, CreateDelta looks for an existing PLU in
 * the same stock and binds the row onto a deep clone of it or onto a new factory instance. It then
 * fills in a missing code, sets stock fields by PLU type, validates the result and records the
 * stock quantity change. The Get methods afterwards collect the distinct category labels, stock
 * names and order endpoint names that the resulting PLUs refer to.
 */
using CyroRex.Validation.Extensions;
using CyroRex.Data.DomainModel;
using CyroRex.Math;
using CyroRex.Validation;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.Plus.Csv.Configuration;
using CyroRex.Portos.Link.ExportModules.Plus.Csv.Services;
using CyroRex.Portos.Link.Infrastructure.Models.Synchronization;
using System;
using System.Linq;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.ExportModules.Plus.Csv.Models
{
	using static CyroRex.Collections.Extensions.EnumerableExtensions;

	class PluDeltaCollection : DeltaCollection<PluDelta, PluCsvEntry, Plu>
	{
		#region Fields

		readonly ICsvImportSettings settings;
		readonly IFactory<Plu> factory;
		readonly IPluCodeProvider codeProvider;
		readonly IReadOnlyCollection<Vat> vats;

		#endregion

		#region Constructors

		public PluDeltaCollection (ICsvImportSettings settings, IFactory<Plu> factory, IPluCodeProvider codeProvider, IReadOnlyCollection<Plu> plus, IReadOnlyCollection<Vat> vats) : base (plus)
		{
			this.settings = settings
				?? throw new ArgumentNullException (nameof (settings));

			this.factory = factory
				?? throw new ArgumentNullException (nameof (factory));

			this.codeProvider = codeProvider
				?? throw new ArgumentNullException (nameof (codeProvider));

			this.vats = vats
				?? throw new ArgumentNullException (nameof (vats));
		}

		#endregion

		#region DeltaCollection<...> overrides

		/// <summary>
		/// Throws InvalidOperationException with the first validation error's message and member
		/// when the adjusted PLU is invalid.
		/// </summary>
		protected override PluDelta CreateDelta (PluCsvEntry partial)
		{
			if (partial == null)
			{
				throw new ArgumentNullException (nameof (partial));
			}

			// A row without a stock name falls back to the configured default, so matching always
			// compares against a concrete stock.
			var stockName = !string.IsNullOrEmpty (partial.StockName) ? partial.StockName: settings.DefaultStockName;

			Plu existing = null;

			// Matching uses the code within the same stock. Name matching is used only when the
			// row has no code and the setting allows it. In every other case existing stays null
			// and the row becomes a new PLU.
			if (partial.Code.HasValue)
			{
				var code = partial.Code.Value;

				existing = models.FirstOrDefault (i => (i.Code == code) && (i.StockName == stockName));
			}
			else if (settings.MatchByNameWhenPluCodeMissing)
			{
				var name = partial.Name;

				existing = models.FirstOrDefault (i => (i.Name == name) && (i.StockName == stockName));
			}

			// Editing a clone leaves the matched PLU unchanged, so PluDelta can hold both the old
			// and the new state.
			var model = (existing != null) ? existing.DeepClone (): factory.Create ();
			var changed = partial.BindTo (model, vats);

			// Code 0 means neither the row nor the existing PLU supplied a code. The provider then
			// assigns one for model.StockName as BindTo left it.
			if (model.Code == 0)
			{
				model.Code = codeProvider.GetCodeForStock (model.StockName);
			}

			// Missing stock values default to zero quantity and to money in the retail price's
			// currency. Quantities in another unit keep their amount under the current unit: 5 pcs
			// on a PLU in kg becomes 5 kg.
			if (model.Type == PluType.StockItem)
			{
				if (!model.StockQuantity.HasValue)
				{
					model.StockQuantity = new Quantity (0m, model.Unit)
					{
					};
				}

				if (!model.StockValue.HasValue)
				{
					model.StockValue = new Money (model.RetailPrice.CurrencyLabel)
					{
					};
				}

				if (model.StockQuantity.HasValue && (model.StockQuantity.Value.Unit != model.Unit))
				{
					model.StockQuantity = new Quantity (model.StockQuantity.Value.Amount, model.Unit);
				}

				if (model.MinStockQuantity.HasValue && (model.MinStockQuantity.Value.Unit != model.Unit))
				{
					model.MinStockQuantity = new Quantity (model.MinStockQuantity.Value.Amount, model.Unit);
				}
			}
			else
			{
				// Non-stock types drop all stock tracking. Only recipes keep their receipt or get
				// a new empty one.
				model.MinStockQuantity = null;
				model.StockQuantity = null;
				model.StockValue = null;
				model.LastPurchasePrice = null;
				model.Receipt = (model.Type == PluType.Recipe) ? (model.Receipt ?? new PluReceipt ()): null;
			}

			var validationResult = model.Validate ();

			if (validationResult.HasErrors)
			{
				var firstFailure = validationResult.Errors.First ();

				throw new InvalidOperationException ($"Príprava aktualizácie tovaru s názvom '{model.Name}' zlyhala pre validačnú chybu: {firstFailure.Message} ({firstFailure.MemberName})");
			}

			// The delta is measured in the PLU's final unit, after any unit change made by BindTo.
			var quantityDelta = partial.GetStockQuantityDelta (model.Unit);

			return new PluDelta (existing, model, changed, quantityDelta);
		}

		#endregion

		/// <summary>
		/// Returns each non-empty category label from the new PLU states once. Distinct uses
		/// default string equality, so labels differing only in case stay separate.
		/// </summary>
		internal IReadOnlyCollection<PartialArticleCategory> GetPartialArticleCategories ()
		{
			return this
				.Where (i => i.NewInstance != null && !string.IsNullOrEmpty (i.NewInstance.ArticleCategoryLabel))
				.Select (i => i.NewInstance.ArticleCategoryLabel)
				.Distinct ()
				.Select (i => new PartialArticleCategory (i))
				.ToReadOnlyCollection ();
		}

		internal IReadOnlyCollection<PartialStock> GetPartialStocks ()
		{
			return this
				.Where (i => i.NewInstance != null && !string.IsNullOrEmpty (i.NewInstance.StockName))
				.Select (i => i.NewInstance.StockName)
				.Distinct ()
				.Select (i => new PartialStock (i))
				.ToReadOnlyCollection ();
		}

		/// <summary>
		/// Flattens the endpoint names of every PLU. Empty names are removed after Distinct, which
		/// still leaves each non-empty name exactly once.
		/// </summary>
		internal IReadOnlyCollection<PartialOrderEndpoint> GetPartialOrderEndpoints ()
		{
			return this
				.Where (i => (i.NewInstance != null) && (i.NewInstance.OrderEndpointNames?.Count > 0))
				.SelectMany (i => i.NewInstance.OrderEndpointNames)
				.Distinct ()
				.Where (i => !string.IsNullOrEmpty(i))
				.Select (i => new PartialOrderEndpoint (i))
				.ToReadOnlyCollection ();
		}
	}
}
