/*
 * Reasons a line may carry no VAT; VATReverseCharge is 0 and therefore the default value.
 */
namespace CyroRex.Portos.Core.Models
{
    public enum TaxFreeReason
    {
        VATReverseCharge,

        VATExemptionGood,

        TravelAgency,

        UsedGood,
        
        Artwork,
        
        CollectiblesAndAntiques
    }
}
