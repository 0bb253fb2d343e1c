/*
 * Maps a customer between the domain model and a versioned DTO keyed by CardId, including nested
 * money, address and contact values. ToModel converts the nested DTOs first, then assigns
 * everything inside BeginInit/EndInit and copies the version last. Create converts the nested
 * parts through their own Create methods, reads the model's version up front and applies it to the
 * finished DTO.
 */
using CyroRex.Common.Extensions;
using CyroRex.Math;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace CyroRex.mPOS.Core.DTOs
{
    public class CustomerDto : VersionableObjectDto
    {
        [Key]
        public string CardId { get; set; }
        public string CRN { get; set; }
        public string VatId { get; set; }
        public string TaxId { get; set; }
        public bool IsActive { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public string Name { get; set; }
        public MoneyDto Credit { get; set; }
        public decimal CreditRate { get; set; }
        public decimal DiscountRate { get; set; }
        public AddressDto Address { get; set; }
        public ContactDto Contact { get; set; }

        public Customer ToModel()
        {
            // A missing Credit becomes the default Money value instead of failing, and a missing
            // Address or Contact leaves that field null on the model.
            var credit = Credit?.ToMoney() ?? default(Money);
            var address = Address?.ToModel();
            var contact = Contact?.ToModel();

            var model = new Customer();
            model.BeginInit();

            model.CardId = CardId;
            model.CRN = CRN;
            model.VatId = VatId;
            model.TaxId = TaxId;
            model.IsActive = IsActive;
            model.ExpirationDate = ExpirationDate;
            model.Name = Name;
            model.Credit = credit;
            model.CreditRate = CreditRate;
            model.DiscountRate = DiscountRate;
            model.Address = address;
            model.Contact = contact;

            model.SetVersionFrom(this);
            model.EndInit();

            return model;
        }

        public static CustomerDto Create(Customer customer)
        {
            if (customer == null) throw new ArgumentNullException(nameof(customer));

            var credit = MoneyDto.Create(customer.Credit);
            // Address and Contact go through IfNotNull with the nested DTO's Create; ToModel uses
            // null-conditional calls for the reverse direction.
            var address = customer.Address.IfNotNull(AddressDto.Create);
            var contact = customer.Contact.IfNotNull(ContactDto.Create);
            // Here the version is read as a value with GetVersion and applied with SetVersion
            // after the initializer, rather than copied from object to object with SetVersionFrom.
            var version = customer.GetVersion();

            var dto = new CustomerDto
            {
                CardId = customer.CardId,
                CRN = customer.CRN,
                VatId = customer.VatId,
                TaxId = customer.TaxId,
                IsActive = customer.IsActive,
                ExpirationDate = customer.ExpirationDate,
                Name = customer.Name,
                Credit = credit,
                CreditRate = customer.CreditRate,
                DiscountRate = customer.DiscountRate,
                Address = address,
                Contact = contact,
            };

            dto.SetVersion(version);
            
            return dto;
        }
    }
}
