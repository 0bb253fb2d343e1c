/*
 * Where an order came from; Cashier is 0, so an unset value reads as Cashier.
 */
namespace CyroRex.Portos.Core.Models
{
    public enum OrderOrigin
    {
        Cashier,
        Online
    }
}
