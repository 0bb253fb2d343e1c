/*
 * Carries a summary of a customer between the CustomerInfo model and a DTO, including card serial
 * number, addresses, company and credit rate. Create rejects a null info but allows null nested
 * addresses and company, because the CustomerAddressDto and CustomerCompanyDto Create methods map
 * null to null. ToModel mirrors this with null-conditional calls, and Meta goes through Clone in
 * both directions when present.
 */
using CyroRex.Configuration;
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Core.DTOs
{
    public class CustomerInfoDto
    {
        public CustomerInfo ToModel()
        {
            // Null nested DTOs become null model parts instead of throwing.
            var address = Address?.ToModel();
            var deliveryAddress = DeliveryAddress?.ToModel();
            var company = Company?.ToModel();

            return new CustomerInfo
            {
                Id = Id,
                ExternalId = ExternalId,
                CardSerialNumber = CardSerialNumber,
                FirstName = FirstName,
                LastName = LastName,
                FullName = FullName,
                Gender = Gender,
                BirthDate = BirthDate,
                Address = address,
                DeliveryAddress = deliveryAddress,
                IsCompany = IsCompany,
                Company = company,
                Phone = Phone,
                Email = Email,
                CreditRate = CreditRate,
                Meta = Meta?.Clone()
            };
        }

        public static CustomerInfoDto Create(CustomerInfo info)
        {
            // Only the top-level info is mandatory.
            if (info is null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // Both addresses go through the same null-tolerant factory, so a customer with no
            // delivery address yields a null DeliveryAddress.
            var address = CustomerAddressDto.Create(info.Address);
            var deliveryAddress = CustomerAddressDto.Create(info.DeliveryAddress);
            // A null Company passes through as null, whatever IsCompany says.
            var company = CustomerCompanyDto.Create(info.Company);

            return new CustomerInfoDto
            {
                Id = info.Id,
                ExternalId = info.ExternalId,
                CardSerialNumber = info.CardSerialNumber,
                FirstName = info.FirstName,
                LastName = info.LastName,
                FullName = info.FullName,
                Gender = info.Gender,
                BirthDate = info.BirthDate,
                Address = address,
                DeliveryAddress = deliveryAddress,
                IsCompany = info.IsCompany,
                Company = company,
                Phone = info.Phone,
                Email = info.Email,
                CreditRate = info.CreditRate,
                Meta = info.Meta?.Clone()
            };
        }

        public string Id { get; set; }
        public string ExternalId { get; set; }
        public string CardSerialNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public Gender? Gender { get; set; }
        public DateTime? BirthDate { get; set; }
        public CustomerAddressDto Address { get; set; }
        public CustomerAddressDto DeliveryAddress { get; set; }
        public bool IsCompany { get; set; }
        public CustomerCompanyDto Company { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// CreditRate is nullable here, so an info object can leave the rate unset, unlike the
        /// plain decimal on CustomerDto.
        /// </summary>
        public decimal? CreditRate { get; set; }
        public Meta Meta { get; set; }
    }
}
