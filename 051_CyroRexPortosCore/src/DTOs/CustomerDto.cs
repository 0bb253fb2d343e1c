/*
 * Holds a full customer record as a versionable DTO keyed by Id, nesting company, address, credit,
 * credit-transaction and card DTOs. Its only behaviour is DeepClone, which copies scalars and
 * clones each nested DTO through that DTO's own DeepClone.
 */
using CyroRex.Configuration;
using CyroRex.Data;
using CyroRex.Portos.Core.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace CyroRex.Portos.Core.DTOs
{
    public class CustomerDto : VersionableObjectDto, IDeepCloneable<CustomerDto>
    {
        /// <summary>
        /// Address, DeliveryAddress and Company may be null and are cloned null-safely. Cards and
        /// CreditTransactions must be non-null, since Enumerable.Select throws
        /// ArgumentNullException on a null source.
        /// </summary>
        public CustomerDto DeepClone() => new CustomerDto
        {
            ActivationTime = ActivationTime,
            Address = Address?.DeepClone(),
            BirthDate = BirthDate,
            Cards = Cards.Select(i => i.DeepClone()).ToList(),
            Company = Company?.DeepClone(),
            Credit = Credit.DeepClone(),
            CreditRate = CreditRate,
            CreditTransactions = CreditTransactions.Select(i => i.DeepClone()).ToList(),
            DeliveryAddress = DeliveryAddress?.DeepClone(),
            DiscountRate = DiscountRate,
            Email = Email,
            ExpirationTime = ExpirationTime,
            ExternalId = ExternalId,
            FirstName = FirstName,
            FullName = FullName,
            Gender = Gender,
            Id = Id,
            IsActive = IsActive,
            IsCompany = IsCompany,
            LastName = LastName,
            Meta = new Meta(Meta),
            Note = Note,
            Phone = Phone,
            Status = Status,
            _v = _v
        };

        object IDeepCloneable.DeepClone() => DeepClone();

        /// <summary>
        /// [Key] marks Id as the identifying property; ExternalId is held separately.
        /// </summary>
        [Key]
        public string Id { get; set; }
        public string ExternalId { get; set; }
        public bool IsActive { get; set; }
        public CustomerState Status { get; set; }
        public DateTime? ActivationTime { get; set; }
        public DateTime? ExpirationTime { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public Gender? Gender { get; set; }
        public DateTime? BirthDate { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public bool IsCompany { get; set; }
        public CustomerCompanyDto Company { get; set; }

        public CustomerAddressDto Address { get; set; }
        public CustomerAddressDto DeliveryAddress { get; set; }
        public PriceDto Credit { get; set; }
        public List<CustomerCreditTransactionDto> CreditTransactions { get; set; }
        public List<CustomerCardDto> Cards { get; set; }
        public decimal CreditRate { get; set; }
        public decimal DiscountRate { get; set; }

        public string Note { get; set; }

        public Meta Meta { get; set; }
    }
}
