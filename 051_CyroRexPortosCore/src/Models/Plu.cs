using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using CyroRex.Data;
using CyroRex.Math;
using CyroRex.Portos.Core.Validators;

namespace CyroRex.Portos.Core.Models
{
	/// <summary>
	/// Product model. Stock quantity and value are optional, and the derived stock figures below
	/// return null when they are absent.
	/// </summary>
	public sealed class Plu : VersionableResource, IPlu, IDeepCloneable<Plu>
	{
		#region Public Properties

		[Key]
		public string Id { get; set; }

		public string StockName { get; set; }

		public OrderEndpointNames OrderEndpointNames { get; set; }

		public string ArticleCategoryLabel { get; set; }

		public int? CourseNumber { get; set; }

		public VatCategory VatCategory { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public string CustomerDescription { get; set; }

		public int Code { get; set; }

		public PluCodes Codes { get; set; }

		public UnitPrice RetailPrice { get; set; }

		public Quantity? StockQuantity { get; set; }

		public UnitPrice? StockValue { get; set; }

		public UnitPrice? LastPurchasePrice { get; set; }

		public bool IsSplittable { get; set; }

		public bool IsDiscountAllowed { get; set; }

		public bool IsActive { get; set; }

		public bool IsPriceFixed { get; set; }

		public PluType Type { get; set; }

		public PluReceipt Receipt { get; set; }

		public string Unit { get; set; }

		public Quantity? MinStockQuantity { get; set; }

		public PluPriceHistory PriceHistory { get; set; }

		public string Color { get; set; }

		public PluPackaging Packaging { get; set; }

		public TaxFreeReason? SpecialRegulation { get; set; }

		public bool IsCashbackAllowed { get; set; }

		public bool IsFavorite { get; set; }

		public int? SortHint { get; set; }

		public PluImages Images { get; set; }

		public PluOrdering Ordering { get; set; }

		#region Purchase Types

		public PluPurchaseTypes PurchaseTypes { get; set; }

		public bool IsPurchaseTypeEnabled(PurchaseType purchaseType)
		{
			// A product with no PurchaseTypes list counts as enabled for every purchase type.
			return PurchaseTypes?.IsEnabled(purchaseType) ?? true;
		}

		#endregion

		#endregion

		#region IPlu

		IReadOnlyCollection<string> IPlu.OrderEndpointNames => OrderEndpointNames;

		IReadOnlyCollection<string> IPlu.Codes => Codes;

		IReadOnlyCollection<IPluReceiptItem> IPlu.Receipt => Receipt;

		IReadOnlyCollection<IPluPriceHistoryItem> IPlu.PriceHistory => PriceHistory;

		IPluPackaging IPlu.Packaging => Packaging;

		IReadOnlyCollection<IPluImage> IPlu.Images => Images;

		IReadOnlyCollection<PluOrderingItem> IPlu.Ordering => Ordering;

		IPluPurchaseTypes IPlu.PurchaseTypes => PurchaseTypes;

		#endregion

		#region Properties

		/// <summary>
		/// The cast is needed to reach the IPlu members that these properties expose.
		/// </summary>
		public bool HasOrderEndpoint => ((IPlu)this).HasOrderEndpoint;

		public bool HasCourseNumber => ((IPlu)this).HasCourseNumber;

		public bool HasColor => ((IPlu)this).HasColor;

		public bool? IsStockQuantitySufficient => ((IPlu)this).IsStockQuantitySufficient;

		/// <summary>
		/// Stock value divided by stock quantity, only when both are present and positive.
		/// </summary>
		public UnitPrice? AveragePurchasePrice
		{
			get
			{
				UnitPrice? averagePurchasePrice = null;

				// Reading both values into locals once means the checks and the division see the
				// same values.
				var stockQuantity = StockQuantity;
				var stockValue = StockValue;

				if (stockQuantity.HasValue && stockValue.HasValue)
				{
					// Example: a stock value of 50 over a quantity of 4 gives 12.5. A zero or
					// negative quantity or value gives null, so there is never a division by zero.
					if (stockQuantity.Value.Amount > 0m && stockValue.Value.Amount > 0m)
						averagePurchasePrice = stockValue.Value / stockQuantity.Value;
				}

				return averagePurchasePrice;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Receipt, PriceHistory, OrderEndpointNames and Codes start as empty collections.
		/// </summary>
		public Plu()
			: base(ResourceNames.Plus, validator)
		{
			Receipt = new PluReceipt();
			PriceHistory = new PluPriceHistory();
			OrderEndpointNames = new OrderEndpointNames();
			Codes = new PluCodes();

			// Unit is the only string property with a non-null default.
			Unit = "";
		}

		#endregion

		#region Methods

		/// <summary>
		/// Applies a stock movement priced at unitPurchasePrice. Both StockQuantity and StockValue
		/// must already have values, or this throws.
		/// </summary>
		internal void UpdateStockQuantityAndValue(Quantity quantityDelta, UnitPrice unitPurchasePrice)
		{
			if (!StockQuantity.HasValue || !StockValue.HasValue)
				throw new ArgumentException(
					"Cannot update stock transfer quantity to product without stock quantity or stock value."
				);

			// Example: stock 10 worth 50, delta +5 at 6 gives quantity 15 and value 50 + 30 = 80.
			// A delta of -4 at 6 gives quantity 6 and value 50 - 24 = 26.
			var originalStockQuantity = StockQuantity.Value;
			var originalStockValue = StockValue.Value;

			var newStockQuantity = originalStockQuantity + quantityDelta.Amount;
			var stockValueDelta = GetStockValueDelta(
				originalStockQuantity, newStockQuantity, unitPurchasePrice
			);

			var newStockValue = (originalStockValue + stockValueDelta);

			// The quantity is stored even when it goes negative. Only the value is clamped.
			StockQuantity = newStockQuantity;
			// A value that would turn negative, or stock that runs out, leaves a zero value.
			if (newStockValue.Amount < 0 || newStockQuantity.Amount <= 0)
				StockValue = UnitPrice.CreateZero(originalStockValue.CurrencyLabel);
			else
				StockValue = newStockValue;
		}

		/// <summary>
		/// When stock crosses from negative to zero or above, only the part above zero is valued.
		/// </summary>
		private UnitPrice GetStockValueDelta(Quantity stockQuantityBefore, Quantity stockQuantityAfter, UnitPrice averagePurhasePrice)
		{
			Quantity quantityDelta;
			// Example: stock -3, delta +5 at 6 gives a new quantity of 2. Only those 2 units are
			// valued, so the delta is 12, not 30.
			if (stockQuantityBefore.Amount < 0 && stockQuantityAfter.Amount >= 0)
			{
				quantityDelta = stockQuantityAfter;
			}
			else
			{
				// In every other case the full change is valued, including decreases and changes
				// that stay below zero.
				quantityDelta = stockQuantityAfter - stockQuantityBefore.Amount;
			}

			return (averagePurhasePrice * quantityDelta.Amount);
		}

		public Plu DeepClone()
		{
			// The constructor fills four collections, which are then overwritten, with null as
			// well when the source holds null.
			var clone = new Plu();

			clone.Id = Id;
			clone.StockName = StockName;
			clone.ArticleCategoryLabel = ArticleCategoryLabel;
			clone.CourseNumber = CourseNumber;
			clone.VatCategory = VatCategory;
			clone.Name = Name;
			clone.Description = Description;
			clone.CustomerDescription = CustomerDescription;
			clone.Code = Code;
			clone.Codes = Codes?.DeepClone();
			clone.OrderEndpointNames = OrderEndpointNames?.DeepClone();
			// Members without DeepClone are assigned directly.
			clone.RetailPrice = RetailPrice;
			clone.StockQuantity = StockQuantity;
			clone.StockValue = StockValue;
			clone.LastPurchasePrice = LastPurchasePrice;
			clone.IsSplittable = IsSplittable;
			clone.IsDiscountAllowed = IsDiscountAllowed;
			clone.IsPriceFixed = IsPriceFixed;
			clone.IsActive = IsActive;
			clone.Type = Type;
			clone.Receipt = Receipt?.DeepClone();
			clone.Unit = Unit;
			clone.MinStockQuantity = MinStockQuantity;
			clone.PriceHistory = PriceHistory?.DeepClone();
			clone.Color = Color;
			clone.Packaging = Packaging?.DeepClone();
			clone.PurchaseTypes = PurchaseTypes?.DeepClone();
			clone.SpecialRegulation = SpecialRegulation;
			clone.IsCashbackAllowed = IsCashbackAllowed;
			clone.IsFavorite = IsFavorite;
			clone.SortHint = SortHint;
			clone.Images = Images?.DeepClone();
			clone.Ordering = Ordering?.DeepClone();

			// The clone takes this instance's version state instead of starting fresh.
			clone.SetVersionFrom(this);

			return clone;
		}

		public override string GetId()
		{
			return Id;
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		#endregion

		#region Fields

		/// <summary>
		/// One validator is shared by all products and passed to the base constructor.
		/// </summary>
		private static readonly PluValidator validator = new PluValidator();

		#endregion
	}
}
