/*
 * Collects the fields of a new stock transfer through chained setters, then produces a
 * StockTransfer in Build with Id and DocumentNumber left null. The constructor fixes the type and
 * currency, and takes the creator from the principal. AddItem checks each item's PLUs against the
 * type's rules from StockTransferTypeExtensions. Closing depends on the principal holding the
 * StockTransferClose role. The setters do no validation and may be called in any order or more
 * than once, with the last call winning.
 */
using CyroRex.Portos.Core;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Security;
using System;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.Business.Builders
{
	public sealed class StockTransferBuilder
	{
		private string? currencyLabel;
		private readonly StockTransferType type;
		private readonly IPortosPrincipal principal;
		/// <summary>
		/// Filled only through AddItem, which enforces the type's PLU rules; Build wraps it in a
		/// StockTransferItems.
		/// </summary>
		private readonly IList<StockTransferItem> items;
		private UserInfo createdBy;
		private DateTime createdAt;
		private UserInfo? closedBy;
		private DateTime? closedAt;
		private StockTransferCompanyInfo? issuer;
		private StockTransferCompanyInfo? partner;
		private string? constantSymbol;
		private string? specificSymbol;
		private string? variableSymbol;
		private DateTime? deliveryDate;
		private StockTransferDeliveryType deliveryType;
		private DiscountRate? discountRate;
		private DateTime documentDate;
		private DateTime? dueDate;
		private string? note;
		private StockTransferPaymentType paymentType;

		/// <summary>
		/// A blank currency label and the Unknown type are both checked before the principal. If
		/// several arguments are bad, the currency error is reported first. createdBy is taken from
		/// the principal's identity here, once.
		/// </summary>
		public StockTransferBuilder(IPortosPrincipal principal, string currencyLabel, StockTransferType type)
		{
			if (string.IsNullOrWhiteSpace(currencyLabel))
				throw new ArgumentException($"'{nameof(currencyLabel)}' cannot be null or whitespace.",
					nameof(currencyLabel));
			this.currencyLabel = currencyLabel;

			if (type == StockTransferType.Unknown)
				throw new ArgumentException($"'{nameof(type)}' cannot be unknown");

			// DocumentDate starts at DateTime.MinValue and has a setter; CreatedAt records the
			// local current time at construction.
			var zero = new DateTime();

			this.type = type;
			this.principal = principal ?? throw new ArgumentNullException(nameof(principal));
			this.createdBy = UserInfo.Create(principal.Identity);
			this.createdAt = DateTime.Now;
			this.documentDate = zero;
			this.items = new List<StockTransferItem>();
			this.deliveryType = StockTransferDeliveryType.None;
			// PaymentType starts as Unknown and DeliveryType as None until their setters are
			// called.
			this.paymentType = StockTransferPaymentType.Unknown;
		}

		/// <summary>
		/// Calls RequireRole for StockTransferClose, then delegates to TrySetClosed, which checks
		/// the same role again.
		/// </summary>
		public StockTransferBuilder SetClosed(UserInfo? user = null, DateTime? closedAt = null)
		{
			principal.RequireRole(Roles.StockTransferClose);
			return TrySetClosed(user, closedAt);
		}

		/// <summary>
		/// Without the StockTransferClose role this returns the builder unchanged, with no error.
		/// With the role, a null user defaults to the creator. A null time defaults to DateTime.Now
		/// read at this call, not at construction.
		/// </summary>
		public StockTransferBuilder TrySetClosed(UserInfo? user = null, DateTime? closedAt = null)
		{
			bool isClosed = principal.IsInRole(Roles.StockTransferClose);

			if (isClosed)
			{
				this.closedBy = user ?? createdBy;
				this.closedAt = closedAt ?? DateTime.Now;
			}

			return this;
		}

		public StockTransferBuilder SetIssuer(StockTransferCompanyInfo issuer)
		{
			this.issuer = issuer;
			return this;
		}

		public StockTransferBuilder SetPartner(StockTransferCompanyInfo partner)
		{
			this.partner = partner;
			return this;
		}

		public StockTransferBuilder SetConstantSymbol(string constantSymbol)
		{
			this.constantSymbol = constantSymbol;
			return this;
		}

		public StockTransferBuilder SetSpecificSymbol(string specificSymbol)
		{
			this.specificSymbol = specificSymbol;
			return this;
		}

		public StockTransferBuilder SetVariableSymbol(string variableSymbol)
		{
			this.variableSymbol = variableSymbol;
			return this;
		}

		public StockTransferBuilder SetDeliveryDate(DateTime? deliveryDate)
		{
			this.deliveryDate = deliveryDate;
			return this;
		}

		public StockTransferBuilder SetDeliveryType(StockTransferDeliveryType deliveryType)
		{
			this.deliveryType = deliveryType;
			return this;
		}

		public StockTransferBuilder SetDiscountRate(DiscountRate discountRate)
		{
			this.discountRate = discountRate;
			return this;
		}

		public StockTransferBuilder SetDocumentDate(DateTime documentDate)
		{
			this.documentDate = documentDate;
			return this;
		}

		public StockTransferBuilder SetDueDate(DateTime? dueDate)
		{
			this.dueDate = dueDate;
			return this;
		}

		public StockTransferBuilder SetNote(string note)
		{
			this.note = note;
			return this;
		}

		/// <summary>
		/// A null item throws ArgumentNullException. For example, with type Income an item with a
		/// SourcePlu throws ArgumentException, and with Outcome an item with a DestinationPlu
		/// throws. Transfer and Correction accept both.
		/// </summary>
		public StockTransferBuilder AddItem(StockTransferItem item)
		{
			if (item is null)
				throw new ArgumentNullException(nameof(item));

			if (type.IsItemWithSourcePluAllowed() == false && item.SourcePlu is not null)
				throw new ArgumentException(
					$"Item with source PLU not allowed for stock transfer type '{type}'.", nameof(item));

			if (type.IsItemWithDestinationPluAllowed() == false && item.DestinationPlu is not null)
				throw new ArgumentException(
					$"Item with destination PLU not allowed for stock transfer type '{type}'.", nameof(item));

			items.Add(item);
			return this;
		}

		public StockTransferBuilder SetPaymentType(StockTransferPaymentType paymentType)
		{
			this.paymentType = paymentType;
			return this;
		}

		/// <summary>
		/// Each call creates a new StockTransfer from the current field values, so Build may be
		/// called more than once. The issuer is written to Company.
		/// </summary>
		public StockTransfer Build()
		{
			return new StockTransfer
			{
				ClosedAt = closedAt,
				ClosedBy = closedBy,
				Company = issuer,
				ConstantSymbol = constantSymbol,
				CreatedAt = createdAt,
				CreatedBy = createdBy,
				CurrencyLabel = currencyLabel,
				DeliveryDate = deliveryDate,
				DeliveryType = deliveryType,
				DiscountRate = discountRate,
				DocumentDate = documentDate,
				DocumentNumber = null,
				DueDate = dueDate,
				Id = null,
				Items = new StockTransferItems(items),
				Note = note,
				Partner = partner,
				PaymentType = paymentType,
				SpecificSymbol = specificSymbol,
				Type = type,
				VariableSymbol = variableSymbol,
			};
		}
	}
}
