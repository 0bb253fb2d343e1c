/*
 * Action applied in a tickets update; Default is 0 and Move is 1.
 */
namespace CyroRex.Portos.Core.Models
{
    public enum TicketsUpdateAction
    {
        Default,
        
        Move
    }
}
