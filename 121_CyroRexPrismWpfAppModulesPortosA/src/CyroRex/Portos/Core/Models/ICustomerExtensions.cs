/*
 * Returns a customer's card only when exactly one card is active and valid at the current local
 * time. Zero cards, or several such cards, give false and a null card.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace CyroRex.Portos.Core.Models
{
    public static class ICustomerExtensions
    {
        public static bool TryGetSingleActiveAndValidCard(this Customer self, [NotNullWhen(true)] out CustomerCard? card)
        {
            var now = System.DateTime.Now;

            var filteredCards = self.Cards
                .Where(i => i.IsActiveAndValid(now))
                .ToList();

            card = filteredCards.Count == 1 ? filteredCards[0] : null;

            return card != null;
        }
    }
}
