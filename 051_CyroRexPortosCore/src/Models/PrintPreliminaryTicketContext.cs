/*
 * Holds one optional order endpoint name, null until a caller sets it.
 */
namespace CyroRex.Portos.Core.Models
{
    public sealed class PrintPreliminaryTicketContext
    {
        public string? OrderEndpointName { get; set; }
    }
}
