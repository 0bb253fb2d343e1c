using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Math;
using CyroRex.mPOS.ApiClient;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.Plus.Csv.Models;

namespace CyroRex.Portos.Link.ExportModules.Plus.Csv.Services
{
	/// <summary>
	/// Builds the stock income (positive changes) and the stock outcome (negative changes) that the
	/// PRIJEM column of a CSV import asks for, from the products as the server holds them after the
	/// import.
	/// </summary>
	class StockTransferFactory
	{
		readonly PluApiClient pluApi;
		readonly PluDeltaCollection deltas;
		readonly IReadOnlyCollection<Vat> vats;
		readonly UserInfo userInfo;
		readonly string currencyLabel;

		public StockTransferFactory (PluApiClient pluApi, PluDeltaCollection deltas, IReadOnlyCollection<Vat> vats, UserInfo userInfo, string currencyLabel)
		{
			this.pluApi = pluApi ?? throw new ArgumentNullException (nameof (pluApi));
			this.deltas = deltas ?? throw new ArgumentNullException (nameof (deltas));
			this.vats = vats ?? throw new ArgumentNullException (nameof (vats));
			this.userInfo = userInfo;
			this.currencyLabel = currencyLabel;
		}

		/// <summary>
		/// Income covers positive changes and outcome negative ones; a zero change lands in
		/// neither.
		/// </summary>
		public Task<StockTransfer> GetIncomeOrDefaultAsync (CancellationToken cancellationToken) =>
			CreateOrDefaultAsync (StockTransferType.Income, amount => amount > 0m, cancellationToken);

		public Task<StockTransfer> GetOutcomeOrDefaultAsync (CancellationToken cancellationToken) =>
			CreateOrDefaultAsync (StockTransferType.Outcome, amount => amount < 0m, cancellationToken);

		async Task<StockTransfer> CreateOrDefaultAsync (StockTransferType type, Func<decimal, bool> predicate, CancellationToken cancellationToken)
		{
			// Deltas without a new instance are skipped.
			var changes = deltas
				.Where (i => i.NewInstance != null && i.StockQuantityDelta.HasValue && predicate (i.StockQuantityDelta.Value.Amount))
				.ToList ();

			// When nothing matches, the server is not queried and no transfer is returned.
			if (changes.Count == 0)
				return null;

			var serverPlus = (await pluApi.GetAll (cancellationToken).ConfigureAwait (false)).Items
				.Select (i => i.ToModel ())
				.ToList ();

			var now = DateTime.Now;
			var stockTransfer = new StockTransfer
			{
				Type = type,
				CurrencyLabel = currencyLabel,
				CreatedAt = now,
				CreatedBy = userInfo,
				DocumentDate = now,
			};

			foreach (var change in changes)
			{
				// The server's copy is matched by code and stock name. A product the server lacks
				// falls back to the imported instance.
				var plu = serverPlus.FirstOrDefault (i => i.Code == change.NewInstance.Code && i.StockName == change.NewInstance.StockName)
					?? change.NewInstance;
				// First throws when no VAT has the product's category.
				var vat = vats.First (i => i.Category == plu.VatCategory);
				var quantity = change.StockQuantityDelta.Value;

				// The quantity is stored as its absolute value and the transfer type carries the
				// direction, so -5 kg becomes an outcome of 5 kg.
				var itemPlu = new StockTransferItemPlu
				{
					Code = plu.Code,
					Name = plu.Name,
					StockName = plu.StockName,
					UnitPurchasePrice = plu.LastPurchasePrice,
					UnitRetailPrice = plu.RetailPrice,
					Vat = VatInfo.Create (vat),
					Type = plu.Type,
					DiscountRate = 0.0m,
					IsDiscountAllowed = false,
					Quantity = new Quantity (System.Math.Abs (quantity.Amount), quantity.Unit),
				};

				// An income fills only the destination and an outcome only the source.
				stockTransfer.Items.Add (new StockTransferItem
				{
					DestinationPlu = type == StockTransferType.Income ? itemPlu : null,
					SourcePlu = type == StockTransferType.Outcome ? itemPlu : null,
				});
			}

			return stockTransfer;
		}
	}
}
