using System;
using System.Collections.Generic;
using System.Linq;
using CsvHelper.Configuration.Attributes;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.Infrastructure.Models.Synchronization;

namespace CyroRex.Portos.Link.ExportModules.Plus.Csv.Models
{
	/// <summary>
	/// One product row of the CSV file. Empty cells leave the product's value as it is; the VAT
	/// column holds the rate in percent, barcodes and order endpoints are comma-separated lists and
	/// PRIJEM is a stock quantity change (positive income, negative outcome).
	/// </summary>
	class PluCsvEntry : IPartial<Plu>
	{
		[Name ("SKLAD")]
		public string StockName { get; set; }

		[Name ("CISLO")]
		public int? Code { get; set; }

		[Name ("NAZOV")]
		public string Name { get; set; }

		[Name ("POPIS")]
		public string Description { get; set; }

		[Name ("SKUPINA")]
		public string ArticleCategoryLabel { get; set; }

		[Name ("TLACIARNE")]
		public string OrderEndpointNames { get; set; }

		[Name ("CIAROVE_KODY")]
		public string Codes { get; set; }

		[Name ("JEDNOTKA")]
		public string Unit { get; set; }

		[Name ("DPH")]
		public int? VatRate { get; set; }

		[Name ("CENA")]
		public decimal? RetailPrice { get; set; }

		[Name ("AKTIVNY")]
		public bool? IsActive { get; set; }

		[Name ("PRIJEM")]
		public decimal? StockQuantityDelta { get; set; }

		/// <summary>
		/// A product is identified only when both the code and the stock name are filled; otherwise
		/// this returns null.
		/// </summary>
		public PluId? GetPluIdOrDefault () => Code.HasValue && !string.IsNullOrEmpty (StockName) ? new PluId (Code.Value, StockName) : (PluId?)null;

		/// <summary>
		/// The quantity change in the product's unit; null when the row has none.
		/// </summary>
		public Quantity? GetStockQuantityDelta (string unit) =>
			StockQuantityDelta.HasValue && StockQuantityDelta.Value != 0m ? new Quantity (StockQuantityDelta.Value, unit) : (Quantity?)null;

		/// <summary>
		/// Without VATs, a row that fills the VAT column throws, because no rate can match.
		/// </summary>
		public bool BindTo (Plu instance) => BindTo (instance, Array.Empty<Vat> ());

		/// <summary>
		/// Copies the filled cells onto the product and tells whether any value changed.
		/// </summary>
		public bool BindTo (Plu instance, IReadOnlyCollection<Vat> vats)
		{
			var changed = false;

			// Stock name, name and unit need a non-empty value to replace the product's.
			// Description and category only need a non-null one, so an empty string clears them.
			if (!string.IsNullOrEmpty (StockName) && instance.StockName != StockName) { instance.StockName = StockName; changed = true; }
			if (Code.HasValue && instance.Code != Code.Value) { instance.Code = Code.Value; changed = true; }
			if (!string.IsNullOrEmpty (Name) && instance.Name != Name) { instance.Name = Name; changed = true; }
			if (Description != null && instance.Description != Description) { instance.Description = Description; changed = true; }
			if (ArticleCategoryLabel != null && instance.ArticleCategoryLabel != ArticleCategoryLabel) { instance.ArticleCategoryLabel = ArticleCategoryLabel; changed = true; }
			if (!string.IsNullOrEmpty (Unit) && instance.Unit != Unit) { instance.Unit = Unit; changed = true; }
			if (IsActive.HasValue && instance.IsActive != IsActive.Value) { instance.IsActive = IsActive.Value; changed = true; }

			// The product's currency label is kept; only the amount is replaced.
			if (RetailPrice.HasValue && instance.RetailPrice.Amount != RetailPrice.Value)
			{
				instance.RetailPrice = new Money (RetailPrice.Value, instance.RetailPrice.CurrencyLabel);
				changed = true;
			}

			if (VatRate.HasValue)
			{
				// The rate is matched exactly, so 20 finds the VAT whose rate is 20. An unknown
				// rate throws midway, after the earlier fields were already changed on the
				// instance.
				var vat = vats.FirstOrDefault (i => i.Rate == VatRate.Value)
					?? throw new InvalidOperationException ($"Sadzba DPH {VatRate.Value} % nie je definovaná.");
				if (instance.VatCategory != vat.Category) { instance.VatCategory = vat.Category; changed = true; }
			}

			if (OrderEndpointNames != null)
			{
				var names = Split (OrderEndpointNames);
				// SequenceEqual compares in order, so "b,a" against a product holding a, b counts
				// as a change and rebuilds the list. An empty string splits to an empty list and
				// clears the product's.
				if (!names.SequenceEqual (instance.OrderEndpointNames ?? Enumerable.Empty<string> ()))
				{
					instance.OrderEndpointNames = new OrderEndpointNames ();
					foreach (var name in names)
						instance.OrderEndpointNames.Add (name);
					changed = true;
				}
			}

			if (Codes != null)
			{
				var codes = Split (Codes);
				if (!codes.SequenceEqual (instance.Codes ?? Enumerable.Empty<string> ()))
				{
					instance.Codes = new PluCodes ();
					foreach (var code in codes)
						instance.Codes.Add (code);
					changed = true;
				}
			}

			return changed;
		}

		/// <summary>
		/// PRIJEM stays empty, so re-importing an exported file changes no stock. VatRate is null
		/// when no VAT has the product's category.
		/// </summary>
		public static PluCsvEntry Create (Plu plu, IReadOnlyCollection<Vat> vats)
		{
			return new PluCsvEntry
			{
				StockName = plu.StockName,
				Code = plu.Code,
				Name = plu.Name,
				Description = plu.Description,
				ArticleCategoryLabel = plu.ArticleCategoryLabel,
				OrderEndpointNames = plu.OrderEndpointNames is null ? null : string.Join (",", plu.OrderEndpointNames),
				Codes = plu.Codes is null ? null : string.Join (",", plu.Codes),
				Unit = plu.Unit,
				VatRate = vats.FirstOrDefault (i => i.Category == plu.VatCategory)?.Rate,
				RetailPrice = plu.RetailPrice.Amount,
				IsActive = plu.IsActive,
			};
		}

		/// <summary>
		/// Entries are trimmed and blank ones dropped: " 123 , ,456" gives "123" and "456". The
		/// list must not be null; callers check it first.
		/// </summary>
		static string[] Split (string list) =>
			list.Split (',').Select (i => i.Trim ()).Where (i => i.Length > 0).ToArray ();
	}
}
