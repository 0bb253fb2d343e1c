/*
 * Card model bound to the Physical processor. The two-argument constructor always passes false for
 * the virtual flag. Update accepts only the physical update type and forwards it to CustomerCard's
 * Update. Equality requires both objects to be CustomerPhysicalCard before deferring to the base
 * comparison.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Portos.Core.Models
{
    public class CustomerPhysicalCard : CustomerCard, IEquatable<CustomerPhysicalCard>
    {
        public CustomerPhysicalCard(CreateCustomerPhysicalCard card)
            : base((ICreateCustomerCard)card)
        {
        }

        public CustomerPhysicalCard(string externalId, string serialNumber)
            : base(externalId, false, serialNumber, CustomerCardProcessorNames.Physical)
        {
        }

        public CustomerPhysicalCard(CustomerPhysicalCard card)
            : base((CustomerCard)card)
        {
        }

        public override void Update(UpdateCustomerCard update)
        {
            if (update is UpdateCustomerPhysicalCard physical)
            {
                Update(physical);
            }
            else
            {
                // Other update subclasses and null both reach this branch, since null fails the
                // type test.
                throw new ArgumentException("Invalid update type.");
            }
        }

        public void Update(UpdateCustomerPhysicalCard update)
        {
            base.Update(update);
        }

        public override CustomerCard DeepClone()
        {
            // Copies through the copy constructor, so the clone stays a CustomerPhysicalCard.
            return new CustomerPhysicalCard(this);
        }

        /// <summary>
        /// Adds no fields of its own to the hash.
        /// </summary>
        protected override void GetHashCode([DisallowNull] HashCode hashCodeBuilder)
        {
        }

        public override bool Equals(CustomerCard card)
        {
            // A general card is never equal to a physical one.
            return card is CustomerPhysicalCard physical && Equals(physical);
        }

        public bool Equals(CustomerPhysicalCard other)
        {
            return base.Equals((CustomerCard)other);
        }
    }
}
