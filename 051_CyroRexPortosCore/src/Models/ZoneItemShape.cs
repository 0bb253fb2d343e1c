/*
 * Drawing shape of a zone item; Circle is 0, the default.
 */
namespace CyroRex.Portos.Core.Models
{
    public enum ZoneItemShape
    {
        Circle,
        
        Rectangle
    }
}
