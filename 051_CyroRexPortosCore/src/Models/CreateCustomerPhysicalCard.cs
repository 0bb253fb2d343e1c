/*
 * A create request fixed to the Physical processor that forbids virtual cards. It can copy another
 * physical request or an existing CustomerPhysicalCard.
 */
using System;

namespace CyroRex.Portos.Core.Models
{
    public sealed class CreateCustomerPhysicalCard : CreateCustomerCard
    {
        public CreateCustomerPhysicalCard()
            : base(CustomerCardProcessorNames.Physical)
        {
        }

        public CreateCustomerPhysicalCard(CreateCustomerPhysicalCard card)
            : base((CreateCustomerCard)card)
        {
        }

        public CreateCustomerPhysicalCard(CustomerPhysicalCard card)
            : base((CustomerCard)card)
        {
        }

        /// <summary>
        /// With this override, setting IsVirtual to true throws, while false passes and is stored.
        /// </summary>
        protected override void ValidateIsVirtual(bool isVirtual)
        {
            if (isVirtual)
            {
                throw new InvalidOperationException("Invalid value.");
            }
        }
    }
}
