/*
 * Marker type that the general card's Update requires; it adds no members.
 */
namespace CyroRex.Portos.Core.Models
{
    public sealed class UpdateCustomerGeneralCard : UpdateCustomerCard
    {
    }
}
