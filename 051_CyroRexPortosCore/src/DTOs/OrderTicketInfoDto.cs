/*
 * Converts the ticket an order belongs to, with its optional location and customer, between model
 * and DTO. PurchaseType and Version are nullable here so that a DTO can leave them out.
 */
using System;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class OrderTicketInfoDto
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public TicketLocationDto Location { get; set; }

        public PurchaseType? PurchaseType { get; set; }

        public CustomerInfoDto Customer { get; set; }

        public int? Version { get; set; }

        #region To model methods

        public OrderTicketInfo ToModel()
        {
            var location = Location?.ToModel();
            var customer = Customer?.ToModel();

            // A missing PurchaseType becomes the enum's default value and a missing Version
            // becomes 0, so the model does not keep the fact that they were absent.
            return new OrderTicketInfo(Id, Name, location, PurchaseType ?? default, customer, Version ?? default);
        }

        #endregion
        
        #region Create methods

        public static OrderTicketInfoDto Create(OrderTicketInfo info)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            // Location is a nullable value on the model, so HasValue decides whether a DTO is
            // made, while the customer uses a plain null check.
            var ticketLocation = info.Location.HasValue ? TicketLocationDto.Create(info.Location.Value) : null;
            var customerInfo = info.Customer != null ? CustomerInfoDto.Create(info.Customer) : null;

            return new OrderTicketInfoDto
            {
                Id = info.Id,
                Name = info.Name,
                Location = ticketLocation,
                PurchaseType = info.PurchaseType,
                Customer = customerInfo,
                Version = info.Version
            };
        }

        #endregion
    }
}
