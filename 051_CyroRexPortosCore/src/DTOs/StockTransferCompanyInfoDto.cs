/*
 * Maps the company or partner details attached to a stock transfer to and from a DTO: identifiers,
 * tax status, register, contact, addresses and bank account. Nested contact, address and bank
 * account values go through their own DTO conversions. CreateOrNull lets callers map an optional
 * company in one call.
 */
namespace CyroRex.Portos.Core.DTOs
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using CyroRex.Common.Extensions;
    using CyroRex.Portos.Core.Models;

    public class StockTransferCompanyInfoDto
    {
        public string? Name { get; set; }

        public string? CRN { get; set; }

        public string? VatId { get; set; }

        public string? TaxId { get; set; }

        public bool IsTaxPayer { get; set; }

        public string? Register { get; set; }

        public ContactDto? Contact { get; set; }

        public AddressDto? Address { get; set; }

        public AddressDto? ShippingAddress { get; set; }

        public BankAccountDto? BankAccount { get; set; }

        /// <summary>
        /// Each nested DTO is optional and stays null when absent. Address and ShippingAddress are
        /// converted independently of each other.
        /// </summary>
        public StockTransferCompanyInfo ToModel()
        {
            var contact = Contact?.ToModel();
            var address = Address?.ToModel();
            var shippingAddress = ShippingAddress?.ToModel();
            var bankAccount = BankAccount?.ToModel();

            // Name and CRN go to the constructor, and everything else is set by the initializer.
            // The null-forgiving operator does no check, so null values reach the constructor
            // unchanged.
            return new StockTransferCompanyInfo(Name!, CRN!)
            {
                VatId = VatId,
                TaxId = TaxId,
                IsTaxPayer = IsTaxPayer,
                Register = Register,
                Contact = contact,
                Address = address,
                ShippingAddress = shippingAddress,
                BankAccount = bankAccount
            };
        }

        /// <summary>
        /// Returns null for a null model instead of throwing as Create does.
        /// </summary>
        public static StockTransferCompanyInfoDto? CreateOrNull(StockTransferCompanyInfo? model)
            => model != null ? Create(model) : null;

        public static StockTransferCompanyInfoDto Create(StockTransferCompanyInfo model)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));

            // Each optional nested value goes through IfNotNull to its DTO factory, so the four
            // conversions do not depend on one another.
            var contact = model.Contact.IfNotNull(ContactDto.Create);
            var address = model.Address.IfNotNull(AddressDto.Create);
            var shippingAddress = model.ShippingAddress.IfNotNull(AddressDto.Create);
            var bankAccount = model.BankAccount.IfNotNull(BankAccountDto.Create);

            return new StockTransferCompanyInfoDto
            {
                Name = model.Name,
                CRN = model.CRN,
                VatId = model.VatId,
                TaxId = model.TaxId,
                IsTaxPayer = model.IsTaxPayer,
                Register = model.Register,
                Contact = contact,
                Address = address,
                ShippingAddress = shippingAddress,
                BankAccount = bankAccount
            };
        }
    }
}
