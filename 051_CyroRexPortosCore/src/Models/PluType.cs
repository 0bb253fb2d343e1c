/*
 * PLU kinds numbered from 1 (StockItem 1, Recipe 2, Service 3), so the default 0 is no member.
 */
namespace CyroRex.Portos.Core.Models
{
    public enum PluType
    {
        StockItem = 1,
        
        Recipe,
        
        Service
    }
}
