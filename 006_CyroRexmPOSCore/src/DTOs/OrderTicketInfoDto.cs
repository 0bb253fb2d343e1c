using CyroRex.mPOS.Core.Models;
using System;

namespace CyroRex.mPOS.Core.DTOs
{
    /// <summary>Represents a data transfer model for <see cref="OrderTicketInfo"/>.</summary>
    public class OrderTicketInfoDto
    {
        /// <summary>Gets the identifier of the checkout (ID)</summary>
        public string Id { get; set; }

        /// <summary>Name of the ticket</summary>
        public string Name { get; set; }

        /// <summary>Location of the ticket.</summary>
        public TicketLocationDto Location { get; set; }

        /// <summary>Purchase type of the ticket.</summary>
        public PurchaseType? PurchaseType { get; set; }

        /// <summary>Customer information</summary>
        public CustomerInfoDto Customer { get; set; }

        /// <summary>Converts the DTO to model.</summary>
        /// <returns>Model object.</returns>
        public OrderTicketInfo ToModel()
        {
            var location = Location?.ToModel();
            // A missing purchase type becomes the enum's default value, because the model does not
            // accept null.
            var purchaseType = PurchaseType ?? default;
            var customer = Customer?.ToModel();
            return new OrderTicketInfo(Id, Name, location, purchaseType, customer);
        }

        /// <summary>
        /// Throws on null; location and customer stay null when missing instead of being defaulted.
        /// </summary>
        public static OrderTicketInfoDto Create(OrderTicketInfo info)
        {
            if (info is null)
                throw new ArgumentNullException(nameof(info));

            // Location is a nullable value type on the model, so Value is read only after the null
            // check.
            var location = info.Location != null ? TicketLocationDto.Create(info.Location.Value) : null;
            var customer = info.Customer != null ? CustomerInfoDto.Create(info.Customer) : null;
            return new OrderTicketInfoDto
            {
                Id = info.Id,
                Name = info.Name,
                Location = location,
                PurchaseType = info.PurchaseType,
                Customer = customer,
            };
        }
    }
}
