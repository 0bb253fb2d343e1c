/*
 * Carries the body text of a non-fiscal record, which may be null.
 */
namespace CyroRex.Portos.Core.Models
{
    public class NonfiscalRecordContext
    {
        public string? RecordBody { get; set; }
    }
}
