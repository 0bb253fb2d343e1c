/*
 * Holds the editable fields of a customer address. It can be filled from a CustomerAddress or
 * copied from another instance, then patched field by field from an UpdateCustomerAddress.
 * DeepClone goes through the copy constructor, so a clone and its source share no mutable state:
 * the strings are immutable and the nullable coordinates are copied by value.
 */
namespace CyroRex.Portos.Core.Models
{
    using CyroRex.Data;
    using System;

    public sealed class CreateUpdateCustomerAddress : IDeepCloneable<CreateUpdateCustomerAddress>
    {
        public CreateUpdateCustomerAddress()
        {
        }

        /// <summary>
        /// Seeds the editable fields from an existing address; a null argument throws before any
        /// property is set.
        /// </summary>
        public CreateUpdateCustomerAddress(CustomerAddress address)
        {
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            Street      = address.Street;
            City        = address.City;
            PostalCode  = address.PostalCode;
            Country     = address.Country;
            Coordinates = address.Coordinates;
            Note        = address.Note;
        }

        /// <summary>
        /// DeepClone relies on this constructor, which copies all six properties one by one.
        /// </summary>
        public CreateUpdateCustomerAddress(CreateUpdateCustomerAddress address)
        {
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            Street      = address.Street;
            City        = address.City;
            PostalCode  = address.PostalCode;
            Country     = address.Country;
            Coordinates = address.Coordinates;
            Note        = address.Note;
        }

        public string Street { get; set; }

        public string City { get; set; }

        public string PostalCode { get; set; }

        public string Country { get; set; }

        public GeoCoordinates? Coordinates { get; set; }

        public string Note { get; set; }

        public CreateUpdateCustomerAddress DeepClone()
        {
            return new CreateUpdateCustomerAddress(this);
        }

        public void Update(UpdateCustomerAddress update)
        {
            if (update == null)
            {
                throw new ArgumentNullException(nameof(update));
            }

            // Each property is written only from inside its own IfIsSet callback, so a property
            // whose callback is not invoked keeps its current value.
            update.Street     .IfIsSet(v => { Street      = v; });
            update.City       .IfIsSet(v => { City        = v; });
            update.PostalCode .IfIsSet(v => { PostalCode  = v; });
            update.Country    .IfIsSet(v => { Country     = v; });
            update.Coordinates.IfIsSet(v => { Coordinates = v; });
            update.Note       .IfIsSet(v => { Note        = v; });
        }

        #region IDeepCloneable implementation

        object IDeepCloneable.DeepClone() => this.DeepClone();

        #endregion
    }
}
