/*
 * Signed quantity helpers over UpdateQuantity: decreasing negates the amount, so a negative
 * argument reverses the direction. The zero test compares exactly and treats 0.00 as zero.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Extensions
{
  public static class TicketItemExtensions
  {
    public static void IncreaseQuantity(this TicketItem self, decimal amount)
    {
      self.UpdateQuantity(amount);
    }

    public static void DecreaseQuantity(this TicketItem self, decimal amount)
    {
      self.UpdateQuantity(-amount);
    }

    public static bool HasZeroQuantity(this TicketItem self)
    {
      return self.Quantity.Amount == decimal.Zero;
    }
  }
}
