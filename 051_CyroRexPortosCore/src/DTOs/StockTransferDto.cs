/*
 * Maps a StockTransfer document to and from a flat DTO: items, payments, company and partner,
 * creating and closing users, dates, payment symbols, delivery and payment types, discount rate
 * and metadata. ToModel hands each nested DTO to its own ToModel or list extension, and Create
 * sends each nested model through the matching DTO factory. Both directions end with
 * SetVersionFrom on the new object. The discount rate switches between a plain decimal in the DTO
 * and a DiscountRate value in the model.
 */
namespace CyroRex.Portos.Core.DTOs
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using CyroRex.Common.Extensions;
    using CyroRex.Portos.Core.DTOs.Extensions;
    using CyroRex.Portos.Core.Models;

    public class StockTransferDto : VersionableObjectDto
    {
        [Key]
        public string? Id { get; set; }

        public StockTransferType Type { get; set; }

        /// <summary>
        /// Null lists are accepted on input; ToModel replaces them with empty item and payment
        /// collections.
        /// </summary>
        public List<StockTransferItemDto>? Items { get; set; }

        public List<StockTransferPaymentDto>? Payments { get; set; }

        public StockTransferCompanyInfoDto? Company { get; set; }

        public StockTransferCompanyInfoDto? Partner { get; set; }

        public UserInfoDto? CreatedBy { get; set; }

        public DateTime CreatedAt { get; set; }

        public UserInfoDto? ClosedBy { get; set; }

        public DateTime? ClosedAt { get; set; }

        public DateTime? DueDate { get; set; }

        public string? DocumentNumber { get; set; }

        public string? VariableSymbol { get; set; }

        public string? ConstantSymbol { get; set; }

        public string? SpecificSymbol { get; set; }

        public string? Note { get; set; }

        public StockTransferDeliveryType DeliveryType { get; set; }

        public StockTransferPaymentType PaymentType { get; set; }

        public string? CurrencyLabel { get; set; }

        /// <summary>
        /// Kept as a plain decimal. ToModel wraps it in a new DiscountRate, and Create converts it
        /// back with an explicit decimal cast.
        /// </summary>
        public decimal DiscountRate { get; set; }

        public DateTime DocumentDate { get; set; }

        public DateTime? DeliveryDate { get; set; }

        /// <summary>
        /// Free-form string metadata. ToModel requires it to be non-null.
        /// </summary>
        public Dictionary<string, string>? Meta { get; set; }

        public StockTransfer ToModel()
        {
            // Missing items or payments become empty collections, and a missing Company or Partner
            // stays null.
            var items = Items?.ToStockTransferItems() ?? new StockTransferItems();
            var payments = Payments?.ToStockTransferPayments() ?? new StockTransferPayments();
            var company = Company?.ToModel();
            var partner = Partner?.ToModel();
            // CreatedBy and Meta are required. Both use the null-forgiving operator, which
            // performs no check, so a null in either throws NullReferenceException before any
            // model is built. ClosedBy is optional and stays null when absent.
            var createdBy = CreatedBy!.ToModel();
            var closedBy = ClosedBy?.ToModel();
            var meta = Meta!.ToDictionary();
            var discountRate = new DiscountRate(DiscountRate);

            return new StockTransfer
            {
                Id = Id,
                Type = Type,
                Items = items,
                Payments = payments,
                Company = company,
                Partner = partner,
                ClosedBy = closedBy,
                ClosedAt = ClosedAt,
                CreatedBy = createdBy,
                CreatedAt = CreatedAt,
                CurrencyLabel = CurrencyLabel,
                DueDate = DueDate,
                DeliveryDate = DeliveryDate,
                DiscountRate = discountRate,
                DocumentNumber = DocumentNumber,
                DocumentDate = DocumentDate,
                VariableSymbol = VariableSymbol,
                ConstantSymbol = ConstantSymbol,
                SpecificSymbol = SpecificSymbol,
                Note = Note,
                DeliveryType = DeliveryType,
                PaymentType = PaymentType,
                Meta = meta
            }.SetVersionFrom(this);
        }

        public static StockTransferDto Create(StockTransfer stockTransfer)
        {
            if (stockTransfer == null) throw new ArgumentNullException(nameof(stockTransfer));
            // Items and Payments are enumerated with Select, so a null for either makes it throw
            // ArgumentNullException. Each element is converted by its DTO factory.
            var items = stockTransfer.Items.Select(StockTransferItemDto.Create).ToList();
            var payments = stockTransfer.Payments.Select(StockTransferPaymentDto.Create).ToList();
            var company = StockTransferCompanyInfoDto.CreateOrNull(stockTransfer.Company);
            var partner = StockTransferCompanyInfoDto.CreateOrNull(stockTransfer.Partner);
            // The creator goes through UserInfoDto.Create, while the closer goes through
            // CreateOrNull, so only ClosedBy may be null at this point.
            var createdBy = UserInfoDto.Create(stockTransfer.CreatedBy);
            var closedBy = UserInfoDto.CreateOrNull(stockTransfer.ClosedBy);
            // Meta is converted with ToDictionary on the model's Meta, with no null guard here.
            var meta = stockTransfer.Meta.ToDictionary();

            return new StockTransferDto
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
                DiscountRate = (decimal)stockTransfer.DiscountRate,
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
            }.SetVersionFrom(stockTransfer);
        }
    }
}
