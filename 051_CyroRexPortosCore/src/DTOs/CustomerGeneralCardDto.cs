/*
 * Card DTO subtype chosen when Processor is "G". Its DeepClone builds a new instance and fills it
 * through the base-class copy.
 */
namespace CyroRex.Portos.Core.DTOs
{
    public class CustomerGeneralCardDto : CustomerCardDto
    {
        public override CustomerCardDto DeepClone()
        {
            var destination = new CustomerGeneralCardDto();
            DeepClone(destination);

            return destination;
        }
    }
}
