/*
 * Card model bound to the General processor. It can be built from a create request, from an
 * external ID, virtual flag and serial number, or by copying another general card. Update accepts
 * only the general update type and hands it to CustomerCard's Update. Equality first requires both
 * objects to be CustomerGeneralCard, then defers to the base comparison.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Portos.Core.Models
{
    public class CustomerGeneralCard : CustomerCard, IEquatable<CustomerGeneralCard>
    {
        public CustomerGeneralCard(CreateCustomerGeneralCard card)
            : base((ICreateCustomerCard)card)
        {
        }

        public CustomerGeneralCard(string externalId, bool isVirtual, string serialNumber)
            : base(externalId, isVirtual, serialNumber, CustomerCardProcessorNames.General)
        {
        }

        public CustomerGeneralCard(CustomerGeneralCard card)
            : base((CustomerCard)card)
        {
        }

        public override void Update(UpdateCustomerCard update)
        {
            if (update is UpdateCustomerGeneralCard general)
            {
                Update(general);
            }
            else
            {
                // Any other update subclass lands here, and so does null, because a null reference
                // fails the type test.
                throw new ArgumentException("Invalid update type.");
            }
        }

        public void Update(UpdateCustomerGeneralCard update)
        {
            base.Update(update);
        }

        public override CustomerCard DeepClone()
        {
            // The copy constructor does the work, so the clone has the same runtime type.
            return new CustomerGeneralCard(this);
        }

        /// <summary>
        /// Contributes no fields of its own to the hash builder.
        /// </summary>
        protected override void GetHashCode([DisallowNull] HashCode hashCodeBuilder)
        {
        }

        public override bool Equals(CustomerCard card)
        {
            // A card of another subclass is never equal, even when the shared fields match.
            return card is CustomerGeneralCard general && Equals(general);
        }

        public bool Equals(CustomerGeneralCard other)
        {
            return base.Equals((CustomerCard)other);
        }
    }
}
