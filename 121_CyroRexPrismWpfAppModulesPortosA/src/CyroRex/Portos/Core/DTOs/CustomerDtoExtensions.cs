/*
 * Converts between the Customer model and CustomerDto in both directions. ToModel builds a
 * CreateCustomer request from the DTO, converts nested addresses, company, cards and credit
 * transactions, and then copies the version. ToDto goes the other way and copies the version back
 * into _v. Cards are rebuilt by processor code going in, but always serialized through one DTO
 * shape going out.
 */
using CyroRex.Configuration;
using CyroRex.Portos.Core.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace CyroRex.Portos.Core.DTOs
{
    public static class CustomerDtoExtensions
    {
        public static Customer ToModel(this CustomerDto dto)
        {
            if (dto is null)
            {
                throw new ArgumentNullException(nameof(dto));
            }

            // Address, Company and DeliveryAddress are converted only when present. Cards,
            // CreditTransactions and Credit are dereferenced directly, so the DTO must supply
            // them.
            Customer model = new Customer(new Customer.CreateCustomer() 
            { 
                ActivationTime = dto.ActivationTime,
                Address = dto.Address?.ToCreateUpdateCustomerAddress(),
                BirthDate = dto.BirthDate,
                Cards = new Collection<CustomerCard>(dto.Cards.Select(i => i.ToCustomerCard()).ToList()),
                Company = dto.Company?.ToCreateUpdateCustomerCompany(),
                CreditAmount = dto.Credit.Amount,
                CreditCurrencyLabel = dto.Credit.CurrencyLabel,
                CreditRate = dto.CreditRate,
                CreditTransactions = dto.CreditTransactions.Select(i => i.ToCreateCustomerCreditTransaction()).ToList(),
                DeliveryAddress = dto.DeliveryAddress?.ToCreateUpdateCustomerAddress(),
                DiscountRate = dto.DiscountRate,
                Email = dto.Email,
                ExpirationTime = dto.ExpirationTime,
                ExternalId = dto.ExternalId,
                FirstName = dto.FirstName,
                FullName = dto.FullName,
                Gender = dto.Gender,
                Id = dto.Id,
                IsActive = dto.IsActive,
                IsCompany = dto.IsCompany,
                LastName = dto.LastName,
                Meta = dto.Meta,
                Note = dto.Note,
                Phone = dto.Phone,
                Status = dto.Status,
            });

            // The version is not part of CreateCustomer, so it is set after construction. This
            // keeps the model's versioned comparisons in step with the server copy.
            model.SetVersion(dto._v);

            return model;
        }

        private static CreateUpdateCustomerAddress ToCreateUpdateCustomerAddress(this CustomerAddressDto dto)
        {
            if (dto is null)
            {
                throw new ArgumentNullException(nameof(dto));
            }

            return new() 
            { 
                City = dto.City,
                Coordinates = dto.Coordinates?.ToModel(),
                Country = dto.Country,
                Note = dto.Note,
                PostalCode = dto.PostalCode,
                Street = dto.Street
            };
        }

        private static CreateUpdateCustomerCompany ToCreateUpdateCustomerCompany(this CustomerCompanyDto dto)
        {
            if (dto is null)
            {
                throw new ArgumentNullException(nameof(dto));
            }

            return new() 
            {
                CRN = dto.CRN,
                Name = dto.Name,
                TaxId = dto.TaxId,
                VatId = dto.VatId
            };
        }

        private static CreateCustomerCreditTransaction ToCreateCustomerCreditTransaction(this CustomerCreditTransactionDto dto)
        {
            if (dto is null)
            {
                throw new ArgumentNullException(nameof(dto));
            }

            return new() 
            {
                Amount = dto.Amount.ToPrice(),
                CreationTime = dto.CreationTime,
                EndingCreditBalanceAmount = dto.EndingCreditBalanceAmount.ToPrice(),
                ExternalId = dto.ExternalId,
                Id = dto.Id,
                Meta = dto.Meta,
                Note = dto.Note,
                SequenceNumber = dto.SequenceNumber,
                Type = dto.Type
            };
        }

        private static CustomerCard ToCustomerCard(this CustomerCardDto dto)
        {
            if (dto is null)
            {
                throw new ArgumentNullException(nameof(dto));
            }
            // The processor code decides the concrete card type: "G" becomes a CustomerGeneralCard
            // and "P" a CustomerPhysicalCard. Any other code, including null, throws, which makes
            // the whole ToModel call fail.
            switch (dto.Processor)
            {
                case "G": return new CustomerGeneralCard(new CreateCustomerGeneralCard() 
                {
                    ActivationTime = dto.ActivationTime,
                    ExpirationTime = dto.ExpirationTime,
                    ExternalId = dto.ExternalId,
                    IsActive = dto.IsActive,
                    IsVirtual = dto.IsVirtual,
                    Meta = dto.Meta,
                    Note = dto.Note,
                    Processor = dto.Processor,
                    SerialNumber = dto.SerialNumber,
                    Status = dto.Status,
                    StatusReason = dto.StatusReason,
                    StatusTime = dto.StatusTime
                });
                case "P": return new CustomerPhysicalCard(new CreateCustomerPhysicalCard() 
                {
                    ActivationTime = dto.ActivationTime,
                    ExpirationTime = dto.ExpirationTime,
                    ExternalId = dto.ExternalId,
                    IsActive = dto.IsActive,
                    IsVirtual = dto.IsVirtual,
                    Meta = dto.Meta,
                    Note = dto.Note,
                    Processor = dto.Processor,
                    SerialNumber = dto.SerialNumber,
                    Status = dto.Status,
                    StatusReason = dto.StatusReason,
                    StatusTime = dto.StatusTime
                });
                default: throw new NotImplementedException($"Unknown card processor '{dto.Processor}'.");
            }
        }

        /// <summary>
        /// Every card, whatever its type, is written as a CustomerPhysicalCardDto. Processor is
        /// copied, so the type survives a round trip: a "G" card becomes a physical DTO with
        /// Processor "G", and ToCustomerCard reads that back as a general card.
        /// </summary>
        private static CustomerPhysicalCardDto ToCustomerCardDto(this CustomerCard model)
        {
            if (model is null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            return new()
            {
                ActivationTime = model.ActivationTime,
                ExpirationTime = model.ExpirationTime,
                ExternalId = model.ExternalId,
                IsActive = model.IsActive,
                IsVirtual = model.IsVirtual,
                Meta = model.Meta ?? new Meta(),
                Note = model.Note,
                Processor = model.Processor,
                SerialNumber = model.SerialNumber,
                Status = model.Status,
                StatusReason = model.StatusReason,
                StatusTime = model.StatusTime,
            };
        }

        public static CustomerDto ToDto(this Customer model)
        {
            if (model is null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            CustomerDto dto = new CustomerDto()
            {
                ActivationTime = model.ActivationTime,
                Address = CustomerAddressDto.Create(model.Address),
                BirthDate = model.BirthDate,
                Cards = model.Cards.Select(i => i.ToCustomerCardDto()).ToList<CustomerCardDto>(),
                Company = model.Company is not null ? new(model.Company) : null,
                Credit = PriceDto.Create(model.Credit),
                CreditRate = model.CreditRate,
                CreditTransactions = model.CreditTransactions.Select(CustomerCreditTransactionDto.Create).ToList(),
                DeliveryAddress = CustomerAddressDto.Create(model.DeliveryAddress),
                DiscountRate = model.DiscountRate,
                Email = model.Email,
                ExpirationTime = model.ExpirationTime,
                ExternalId = model.ExternalId,
                FirstName = model.FirstName,
                FullName = model.FullName,
                Gender = model.Gender,
                Id = model.Id,
                IsActive = model.IsActive,
                IsCompany = model.IsCompany,
                LastName = model.LastName,
                Meta = model.Meta,
                Note = model.Note,
                Phone = model.Phone,
                Status = model.Status,
            };

            // The version goes out through _v, mirroring SetVersion in ToModel.
            dto._v = model.GetVersion();

            return dto;
        }
    }
}
