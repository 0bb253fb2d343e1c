using CyroRex.mPOS.Core.DTOs.Extensions;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.Common.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace CyroRex.mPOS.Core.DTOs
{
	/// <summary>
	/// Wire form of a stock transfer document; ToModel and Create convert in both directions and
	/// carry the version stamp across.
	/// </summary>
	public class StockTransferDto : VersionableObjectDto
	{
		/// <summary>
		/// Identifier of stock transfer document.
		/// </summary>
		[Key]
		public string Id { get; set; }

		/// <summary>
		/// Type of stock transfer.
		/// </summary>
		public StockTransferType Type { get; set; }

		/// <summary>
		/// Items of stock transfer document.
		/// </summary>
		public List<StockTransferItemDto> Items { get; set; }

		/// <summary>
		/// Payments of stock transfer document.
		/// </summary>
		public List<StockTransferPaymentDto> Payments { get; set; }

		/// <summary>
		/// Company of stock transfer document.
		/// </summary>
		public StockTransferCompanyInfoDto Company { get; set; }

		/// <summary>
		/// Partner details.
		/// </summary>
		public StockTransferCompanyInfoDto Partner { get; set; }

		/// <summary>
		/// Gets created employee name.
		/// </summary>
		public UserInfoDto CreatedBy { get; set; }

		/// <summary>
		/// Gets creation date and time.
		/// </summary>
		public DateTime CreatedAt { get; set; }

		/// <summary>
		/// Gets closing employee name.
		/// </summary>
		public UserInfoDto ClosedBy { get; set; }

		/// <summary>
		/// Gets closing date and time.
		/// </summary>
		public DateTime? ClosedAt { get; set; }

		/// <summary>
		/// Due date of payment.
		/// </summary>
		public DateTime? DueDate { get; set; }

		/// <summary>
		/// Document number.
		/// </summary>
		public string DocumentNumber { get; set; }

		/// <summary>
		/// Variable information to payment.
		/// </summary>
		public string VariableSymbol { get; set; }

		/// <summary>
		/// Constant information to payment.
		/// </summary>
		public string ConstantSymbol { get; set; }

		/// <summary>
		/// Specific information to payment.
		/// </summary>
		public string SpecificSymbol { get; set; }

		/// <summary>
		/// Note for stock transfer payment.
		/// </summary>
		public string Note { get; set; }

		/// <summary>
		/// Gets delivery type.
		/// </summary>
		public StockTransferDeliveryType DeliveryType { get; set; }

		/// <summary>
		/// Gets payment method.
		/// </summary>
		public StockTransferPaymentType PaymentType { get; set; }

		/// <summary>
		/// Currency label.
		/// </summary>
		public string CurrencyLabel { get; set; }

		/// <summary>
		/// Discount rate.
		/// </summary>
		public decimal DiscountRate { get; set; }

		/// <summary>
		/// Date of document issue.
		/// </summary>
		public DateTime DocumentDate { get; set; }

		/// <summary>
		/// Date of delivery (of tax).
		/// </summary>
		public DateTime? DeliveryDate { get; set; }

		/// <summary>
		/// Free-form metadata; it is copied through ToDictionary in each direction rather than
		/// shared as one instance.
		/// </summary>
		public Dictionary<string, string> Meta { get; set; }

		/// <summary>
		/// Null collections and sub-objects stay null on the model; nothing is replaced with an
		/// empty default here.
		/// </summary>
		public StockTransfer ToModel()
		{
			// All child conversions run before BeginInit, so a failure in any of them throws
			// before the model is opened for initialisation.
			var items = this.Items?.ToStockTransferItems();
			var payments = this.Payments?.ToStockTransferPayments();
			var company = this.Company?.ToModel();
			var partner = this.Partner?.ToModel();
			var createdUser = this.CreatedBy?.ToModel();
			var closedUser = this.ClosedBy?.ToModel();
			var meta = this.Meta?.ToDictionary();

			var model = new StockTransfer();
			// Property assignments are bracketed by BeginInit and EndInit, so the model treats
			// them as one initialisation rather than a series of edits.
			model.BeginInit();

			model.Id = this.Id;
			model.Type = this.Type;
			model.Items = items;
			model.Payments = payments;
			model.Company = company;
			model.Partner = partner;
			model.ClosedBy = closedUser;
			model.ClosedAt = this.ClosedAt;
			model.CreatedBy = createdUser;
			model.CreatedAt = this.CreatedAt;
			model.CurrencyLabel = this.CurrencyLabel;
			model.DueDate = this.DueDate;
			model.DeliveryDate = this.DeliveryDate;
			model.DiscountRate = this.DiscountRate;
			model.DocumentNumber = this.DocumentNumber;
			model.DocumentDate = this.DocumentDate;
			model.VariableSymbol = this.VariableSymbol;
			model.ConstantSymbol = this.ConstantSymbol;
			model.SpecificSymbol = this.SpecificSymbol;
			model.Note = this.Note;
			model.DeliveryType = this.DeliveryType;
			model.PaymentType = this.PaymentType;
			model.Meta = meta;

			// The version is copied while still inside initialisation, before EndInit closes it.
			model.SetVersionFrom(this);
			model.EndInit();
			return model;
		}

		/// <summary>
		/// Throws ArgumentNullException on a null transfer; null child objects and lists on the
		/// transfer become null on the DTO.
		/// </summary>
		public static StockTransferDto Create(StockTransfer stockTransfer)
		{
			if (stockTransfer == null)
				throw new ArgumentNullException(nameof(stockTransfer));

			var items = stockTransfer.Items?.Select(StockTransferItemDto.Create).ToList();
			var payments = stockTransfer.Payments?.Select(StockTransferPaymentDto.Create).ToList();
			var company = stockTransfer.Company.IfNotNull(StockTransferCompanyInfoDto.Create);
			var partner = stockTransfer.Partner.IfNotNull(StockTransferCompanyInfoDto.Create);
			var createdBy = stockTransfer.CreatedBy.IfNotNull(UserInfoDto.Create);
			var closedBy = stockTransfer.ClosedBy.IfNotNull(UserInfoDto.Create);
			var meta = stockTransfer.Meta?.ToDictionary();

			var dto = new StockTransferDto
			{
				ClosedAt = stockTransfer.ClosedAt,
				ClosedBy = closedBy,
				Company = company,
				ConstantSymbol = stockTransfer.ConstantSymbol,
				CreatedAt = stockTransfer.CreatedAt,
				CreatedBy = createdBy,
				CurrencyLabel = stockTransfer.CurrencyLabel,
				DeliveryType = stockTransfer.DeliveryType,
				PaymentType = stockTransfer.PaymentType,
				DiscountRate = stockTransfer.DiscountRate,
				DocumentDate = stockTransfer.DocumentDate,
				DocumentNumber = stockTransfer.DocumentNumber,
				DueDate = stockTransfer.DueDate,
				DeliveryDate = stockTransfer.DeliveryDate,
				Id = stockTransfer.Id,
				Items = items,
				Payments = payments,
				Meta = meta,
				Note = stockTransfer.Note,
				Partner = partner,
				SpecificSymbol = stockTransfer.SpecificSymbol,
				Type = stockTransfer.Type,
				VariableSymbol = stockTransfer.VariableSymbol
			};

			// The version is applied after the object initializer so it is not overwritten by the
			// property copies.
			dto.SetVersionFrom(stockTransfer);

			return dto;
		}
	}
}
