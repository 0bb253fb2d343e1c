/*
 * Holds a customer address update as six Setting-wrapped fields: street, city, postal code,
 * country, coordinates and note. DeepClone goes through the copy constructor, which is also the
 * public way to copy an update.
 */
namespace CyroRex.Portos.Core.Models
{
    using System;
    using CyroRex.Configuration;
    using CyroRex.Data;

    public class UpdateCustomerAddress : IDeepCloneable<UpdateCustomerAddress>
    {
        public UpdateCustomerAddress()
            : base()
        { }

        public UpdateCustomerAddress(UpdateCustomerAddress update)
        {
            // Copying from null is refused with ArgumentNullException rather than producing an
            // empty update.
            if (update == null)
            {
                throw new ArgumentNullException(nameof(update));
            }

            // Each Setting is assigned from the source as is, so how deep the copy goes depends on
            // Setting<T>.
            this.Street = update.Street;
            this.City = update.City;
            this.PostalCode = update.PostalCode;
            this.Country = update.Country;
            this.Coordinates = update.Coordinates;
            this.Note = update.Note;
        }

        public Setting<string> Street { get; set; }

        public Setting<string> City { get; set; }

        public Setting<string> PostalCode { get; set; }

        public Setting<string> Country { get; set; }

        public Setting<GeoCoordinates?> Coordinates { get; set; }

        public Setting<string> Note { get; set; }

        public UpdateCustomerAddress DeepClone()
        {
            return new UpdateCustomerAddress(this);
        }

        object IDeepCloneable.DeepClone()
        {
            return this.DeepClone();
        }
    }
}
