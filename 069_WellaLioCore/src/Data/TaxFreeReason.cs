/*
 * Tax-free reasons, numbered 0 to 5, from VATReverseCharge to CollectiblesAndAntiques.
 */
namespace WellaLio.Core.Data
{
    public enum TaxFreeReason
    {
        VATReverseCharge = 0,
        VATExemptionGood = 1,
        TravelAgency = 2,
        UsedGood = 3,
        Artwork = 4,
        CollectiblesAndAntiques = 5
    }
}
