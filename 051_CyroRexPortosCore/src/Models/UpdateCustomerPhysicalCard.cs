/*
 * Marker type that the physical card's Update requires; it adds no members.
 */
namespace CyroRex.Portos.Core.Models
{
    public sealed class UpdateCustomerPhysicalCard : UpdateCustomerCard
    {
    }
}
