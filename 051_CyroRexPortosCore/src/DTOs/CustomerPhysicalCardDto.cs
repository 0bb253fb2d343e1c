/*
 * Card DTO subtype chosen when Processor is "P". Its DeepClone creates a physical-card instance
 * and lets the base class copy the shared fields.
 */
namespace CyroRex.Portos.Core.DTOs
{
    public class CustomerPhysicalCardDto : CustomerCardDto
    {
        public override CustomerCardDto DeepClone()
        {
            var destination = new CustomerPhysicalCardDto();
            DeepClone(destination);

            return destination;
        }
    }
}
