using System;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;
using CyroRex.mPOS.Core.Models;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Extensions
{
    internal static class PaymentsSummaryExtensions
    {
        /// <summary>
        /// Adds every payment of the ticket under its payment type description, converted to
        /// domestic money.
        /// </summary>
        public static void Add(this PaymentsSummary self, Ticket ticket)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (ticket == null)
            {
                throw new ArgumentNullException(nameof(ticket));
            }

            foreach (var payment in ticket.Payments)
            {
                self.Add(payment.PaymentType.Description, payment.Amount.ToDomesticMoney());
            }
        }
    }
}
