/*
 * Converts a whole ticket between domain model and transfer shape. It covers identity, status,
 * type and dates, close info, location, customer, employee, items, payments, currency, discount,
 * rounding and invoice or paragon numbering. ToModel converts each nested DTO first, passes
 * currency, items, payments and close info to the Ticket constructor, and sets the rest through
 * the initializer before copying the version. Create uses IfNotNull for the optional parts, maps
 * every item and payment, and reads the version with GetVersion before storing it on the new DTO
 * with SetVersion.
 */
using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.DTOs.Extensions;
using CyroRex.Portos.Core.Models;
using CyroRex.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace CyroRex.Portos.Core.DTOs
{
    public class TicketDto : VersionableObjectDto
    {
        [Key]
        public string Id { get; set; }

        public string ExternalId { get; set; }

        public TicketStatus State { get; set; }


        public TicketType Type { get; set; }

        public string Name { get; set; }

        public DateTime OpenDate { get; set; }

        public DateTime? IssueDate { get; set; }

        public DateTime? CloseDate { get; set; }


        public TicketCloseInfoDto CloseInfo { get; set; }

        public PurchaseType PurchaseType { get; set; }


        public TicketLocationDto Location { get; set; }

        public CustomerInfoDto Customer { get; set; }
        public string OriginDeviceName { get; set; }

        public UserInfoDto Employee { get; set; }


        public List<TicketItemDto> Items { get; set; }

        public List<TicketPaymentDto> Payments { get; set; }


        public string CurrencyLabel { get; set; }


        public decimal DiscountRate { get; set; }

        public PriceDto RoundingAmount { get; set; }


        public string InvoiceNumber { get; set; }

        public uint? ParagonNumber { get; set; }

        public bool IsParagon { get; set; }



        public Ticket ToModel()
        {
            // Employee is dereferenced without a check, so ToModel needs it, while location,
            // customer and close info may each be null.
            var employee = Employee.ToModel();
            // The location model is a nullable value type, so a missing DTO gives null rather than
            // a default location.
            TicketLocation? location = Location?.ToModel();

            CustomerInfo customer = Customer?.ToModel();

            TicketItems items = Items.ToTicketItems();

            TicketPayments payments = Payments.ToTicketPayments();

            TicketCloseInfo closeInfo = CloseInfo?.ToModel();

            // The raw decimal is wrapped in the DiscountRate type here, and Create assigns the
            // model's rate straight back to the decimal property.
            var discount = new DiscountRate(DiscountRate);

            // A missing rounding amount becomes zero in the ticket's own CurrencyLabel, so the
            // model always has a Price.
            var roundingAmount = RoundingAmount?.ToPrice() ?? new Price(0m, CurrencyLabel);

            // CurrencyLabel goes to the constructor and is also set in the initializer; the
            // initializer runs after the constructor, so the property ends up with the DTO value.
            var ticket = new Ticket(
                CurrencyLabel,
                items,
                payments,
                closeInfo)
            {
                Id = Id,
                ExternalId = ExternalId,

                Type = Type,
                Name = Name,

                OpenDate = OpenDate,
                IssueDate = IssueDate,
                CloseDate = CloseDate,

                CurrencyLabel = CurrencyLabel,
                OriginDeviceName = OriginDeviceName,
                Employee = employee,
                Location = location,

                DiscountRate = discount,
                RoundingAmount = roundingAmount,
                Customer = customer,
                PurchaseType = PurchaseType,

                InvoiceNumber = InvoiceNumber,
                ParagonNumber = ParagonNumber,
                IsParagon = IsParagon,

                State = State,
            };

            // The version is copied last, after every other field has been set.
            ticket.SetVersionFrom(this);
            return ticket;
        }

        public static TicketDto Create(Ticket ticket)
        {
            if (ticket is null)
            {
                throw new ArgumentNullException(nameof(ticket));
            }

            // IfNotNull maps absent optional parts to null. Because Location is a nullable struct,
            // its Value is unwrapped inside the lambda, which runs only when a location exists.
            TicketCloseInfoDto closeInfoDto = ticket.CloseInfo.IfNotNull(TicketCloseInfoDto.Create);
            TicketLocationDto locationDto = ticket.Location.IfNotNull(l => TicketLocationDto.Create(l.Value));
            CustomerInfoDto customerDto = ticket.Customer.IfNotNull(CustomerInfoDto.Create);
            // Unlike the optional parts above, the employee is converted with Create and no null
            // branch.
            UserInfoDto employeeDto = UserInfoDto.Create(ticket.Employee);

            // Items and payments are mapped one by one in their existing order.
            var itemsDto = ticket.Items.Select(TicketItemDto.Create).ToList();
            var paymentsDto = ticket.Payments.Select(TicketPaymentDto.Create).ToList();
            // The version is read from the model here and applied with SetVersion after the DTO is
            // built, instead of through SetVersionFrom as the other DTOs do.
            int version = ticket.GetVersion();
            var dto = new TicketDto
            {
                Type = ticket.Type,
                State = ticket.State,

                Id = ticket.Id,
                ExternalId = ticket.ExternalId,

                Name = ticket.Name,

                OpenDate = ticket.OpenDate,
                IssueDate = ticket.IssueDate,
                CloseDate = ticket.CloseDate,

                CloseInfo = closeInfoDto,

                PurchaseType = ticket.PurchaseType,

                Location = locationDto,
                Customer = customerDto,

                OriginDeviceName = ticket.OriginDeviceName,
                Employee = employeeDto,

                Items = itemsDto,
                Payments = paymentsDto,

                CurrencyLabel = ticket.CurrencyLabel,
                DiscountRate = ticket.DiscountRate,
                RoundingAmount = PriceDto.Create(ticket.RoundingAmount),

                InvoiceNumber = ticket.InvoiceNumber,
                ParagonNumber = ticket.ParagonNumber,
                IsParagon = ticket.IsParagon
            };
            dto.SetVersion(version);
            return dto;
        }
    }
}
