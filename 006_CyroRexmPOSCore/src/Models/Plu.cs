/*
 * Represents a product record as a versioned model checked by one shared PluValidator, carrying
 * identity, stock name, prices, stock levels, flags, purchase type settings, packaging and price
 * history. Derived read-only properties answer stock sufficiency and average purchase price from
 * the stock quantity and value. UpdateStockQuantityAndValue moves quantity and value together when
 * stock changes. The constructor and DeepClone both assign state between BeginInit and EndInit.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.Collections.Extensions;
using CyroRex.Math;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Validators;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class Plu : VersionableModel<string>, IPlu, IDeepCloneable<Plu>
	{
		#region Public Properties
		
		[Key]
		public string Id
		{
			get { return id; }
			set { SetValue(ref id, value); }
		}

		public string StockName
		{
			get { return stockName; }
			set { SetValue(ref stockName, value); }
		}

		public OrderEndpointNames OrderEndpointNames
		{
			get { return orderEndpointNames; }
			set { SetValue(ref orderEndpointNames, value); }
		}

		public string ArticleCategoryLabel
		{
			get { return articleCategoryLabel; }
			set { SetValue(ref articleCategoryLabel, value); }
		}

		public int? CourseNumber
		{
			get { return courseNumber; }
			set { SetValue(ref courseNumber, value); }
		}

		public byte VatCategory
		{
			get { return vatCategory; }
			set { SetValue(ref vatCategory, value); }
		}

		public string Name
		{
			get { return name; }
			set { SetValue(ref name, value); }
		}

		public string Description
		{
			get { return description; }
			set { SetValue(ref description, value); }
		}

		public int Code
		{
			get { return code; }
			set { SetValue(ref code, value); }
		}

		public PluCodes Codes
		{
			get { return codes; }
			set { SetValue(ref codes, value); }
		}

		public Money RetailPrice
		{
			get { return retailPrice; }
			set { SetValue(ref retailPrice, value); }
		}

		public Quantity? StockQuantity
		{
			get { return stockQuantity; }
			set { SetValue(ref stockQuantity, value); }
		}

		public Money? StockValue
		{
			get { return stockValue; }
			set { SetValue(ref stockValue, value); }
		}

		public Money? LastPurchasePrice
		{
			get { return lastPurchasePrice; }
			set { SetValue(ref lastPurchasePrice, value); }
		}

		public bool IsSplittable
		{
			get { return isSplittable; }
			set { SetValue(ref isSplittable, value); }
		}

		public bool IsDiscountAllowed
		{
			get { return isDiscountAllowed; }
			set { SetValue(ref isDiscountAllowed, value); }
		}

		public bool IsActive
		{
			get { return isActive; }
			set { SetValue(ref isActive, value); }
		}

		public bool IsPriceFixed
		{
			get { return isPriceFixed; }
			set { SetValue(ref isPriceFixed, value); }
		}

		public PluType Type
		{
			get { return type; }
			set { SetValue(ref type, value); }
		}

		public PluReceipt Receipt
		{
			get { return receipt; }
			set { SetValue(ref receipt, value); }
		}

		public string Unit
		{
			get { return unit; }
			set { SetValue(ref unit, value); }
		}

		public Quantity? MinStockQuantity
		{
			get { return minStockQuantity; }
			set { SetValue(ref minStockQuantity, value); }
		}

		public PluPriceHistory PriceHistory
		{
			get { return priceHistory; }
			set { SetValue(ref priceHistory, value); }
		}

		public string Color
		{
			get { return color; }
			set { SetValue(ref color, value); }
		}

		public PluPackaging Packaging
		{
			get { return packaging; }
			set { SetValue(ref packaging, value); }
		}

		#region Purchase Types

		public PluPurchaseTypes PurchaseTypes
		{
			get { return purchaseTypes; }
			set { SetValue(ref purchaseTypes, value); }
		}

		IPluPurchaseTypes IPlu.PurchaseTypes
		{
			get { return PurchaseTypes; }
		}

		public bool IsPurchaseTypeEnabled(PurchaseType purchaseType)
		{
			// A missing PurchaseTypes list, like a missing entry inside it, counts as enabled, so
			// purchase types are allowed unless explicitly switched off.
			return PurchaseTypes?.IsEnabled(purchaseType) ?? true;
		}

		#endregion

		#endregion

		#region Properties

		public bool HasOrderEndpoint
		{
			get { return !OrderEndpointNames.IsNullOrEmpty(); }
		}

		public bool HasCourseNumber
		{
			get { return CourseNumber.HasValue; }
		}

		public bool HasColor
		{
			// Reads the backing field directly; null and empty both count as no color.
			get { return color.IsNotNullNorEmpty(); }
		}

		public bool? IsStockQuantitySufficient
		{
			get
			{
				var stockQuantity = StockQuantity;
				var minStockQuantity = MinStockQuantity;
				// Unknown stock gives null rather than false; with stock known but no minimum set,
				// stock is always sufficient.
				if (!stockQuantity.HasValue)
					return null;

				if (!minStockQuantity.HasValue)
					return true;

				// Example: stock 5 with minimum 10 gives false; stock 10 with minimum 10 gives
				// true.
				return stockQuantity >= minStockQuantity;
			}
		}

		public Money? AveragePurchasePrice
		{
			get
			{
				Money? averagePurchasePrice = null;

				var stockQuantity = StockQuantity;
				var stockValue = StockValue;

				// The average is produced only when both quantity and value are positive;
				// otherwise, including zero quantity, it stays null, which also avoids dividing by
				// zero. Example: value 100 over quantity 4 gives 25 per unit.
				if (stockQuantity.HasValue && stockValue.HasValue)
				{
					if (stockQuantity.Value.Amount > 0m)
					{
						if (stockValue.Value.Amount > 0m)
							averagePurchasePrice = (stockValue.Value / stockQuantity.Value.Amount);
					}
				}

				return averagePurchasePrice;
			}
		}

		#endregion

		#region Constructors

		public Plu()
			: base(validator)
		{
			BeginInit();

			// Receipt, price history, order endpoints and codes start as empty collections, while
			// packaging and purchase types start null.
			Receipt = new PluReceipt();
			PriceHistory = new PluPriceHistory();
			OrderEndpointNames = new OrderEndpointNames();
			Codes = new PluCodes();

			Unit = "";

			EndInit();
		}

		#endregion

		#region Methods

		internal void UpdateStockQuantityAndValue(Quantity quantityDelta, Money unitPurchasePrice)
		{
			// Both stock quantity and stock value must already be set; otherwise ArgumentException
			// is thrown and nothing changes.
			if (!StockQuantity.HasValue || !StockValue.HasValue)
				throw new ArgumentException(
					"Cannot update stock transfer quantity to product without stock quantity or stock value."
				);

			var originalStockQuantity = StockQuantity.Value;
			var originalStockValue = StockValue.Value;

			// The delta is applied as a plain amount to the original quantity; the value change is
			// then priced from the before and after quantities.
			var newStockQuantity = originalStockQuantity + quantityDelta.Amount;
			var stockValueDelta = GetStockValueDelta(
				originalStockQuantity, newStockQuantity, unitPurchasePrice
			);

			var newStockValue = (originalStockValue + stockValueDelta);

			StockQuantity = newStockQuantity;
			// Quantity is always stored, but a negative resulting value or a zero or negative
			// quantity replaces the value with a new Money built from the original currency label
			// alone. Example: quantity 4 worth 40 with delta -1 at price 10 gives quantity 3 and
			// value 30; delta -4 gives quantity 0, so the value is reset.
			if (newStockValue.Amount < 0 || newStockQuantity.Amount <= 0)
				StockValue = new Money(originalStockValue.CurrencyLabel);
			else
				StockValue = newStockValue;
		}

		private Money GetStockValueDelta(Quantity stockQuantityBefore, Quantity stockQuantityAfter, Money averagePurhasePrice)
		{
			Quantity quantityDelta;
			// When stock climbs out of a negative balance, only the part at or above zero is
			// valued. Example: before -2, delta +5, after 3 values 3 units, so at price 10 the
			// value grows by 30, not 50.
			if (stockQuantityBefore.Amount < 0 && stockQuantityAfter.Amount >= 0)
			{
				quantityDelta = stockQuantityAfter;
			}
			else
			{
				quantityDelta = stockQuantityAfter - stockQuantityBefore.Amount;
			}

			// A negative quantity delta produces a negative value delta, reducing stock value at
			// the given unit price.
			return (averagePurhasePrice * quantityDelta.Amount);
		}

		/// <summary>
		/// Return clone of current <see cref="Plu"/>.
		/// </summary>
		/// <returns>New <see cref="Plu"/> with parameters coppied from this one.</returns>
		public Plu DeepClone()
		{
			var clone = new Plu();
			clone.BeginInit();

			clone.Id = Id;
			clone.StockName = StockName;
			clone.ArticleCategoryLabel = ArticleCategoryLabel;
			clone.CourseNumber = CourseNumber;
			clone.VatCategory = VatCategory;
			clone.Name = Name;
			clone.Description = Description;
			clone.Code = Code;
			// Nested objects are deep cloned so the clone can change them independently, and a
			// null one stays null; prices and quantities are value types and are copied as is.
			clone.Codes = Codes?.DeepClone();
			clone.OrderEndpointNames = OrderEndpointNames?.DeepClone();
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

			// The version is copied from this instance before EndInit, as PDADevice does.
			clone.SetVersionFrom(this);
			clone.EndInit();

			return clone;
		}

		public override string GetId()
		{
			return Id;
		}

		#region Explicit IDeepCloneable implementation

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		#endregion

		#endregion

		#region Fields

		private static readonly PluValidator validator = new PluValidator();

		private string id;
		private string stockName;
		private string articleCategoryLabel;
		private int? courseNumber;
		private byte vatCategory;
		private string name;
		private string description;
		private int code;
		private PluCodes codes;
		private OrderEndpointNames orderEndpointNames;
		private Money retailPrice;
		private Quantity? stockQuantity;
		private Money? stockValue;
		private Money? lastPurchasePrice;
		private bool isSplittable;
		private bool isDiscountAllowed;
		private bool isPriceFixed;
		private bool isActive;
		private PluType type;
		private PluReceipt receipt;
		private string unit;
		private Quantity? minStockQuantity;
		private PluPriceHistory priceHistory;
		private string color;
		private PluPackaging packaging;
		private PluPurchaseTypes purchaseTypes;

		#endregion
	}
}
