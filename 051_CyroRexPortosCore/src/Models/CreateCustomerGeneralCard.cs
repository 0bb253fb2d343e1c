/*
 * A create request whose processor is always the General name.
 */
namespace CyroRex.Portos.Core.Models
{
    public sealed class CreateCustomerGeneralCard : CreateCustomerCard
    {
        public CreateCustomerGeneralCard()
            : base(CustomerCardProcessorNames.General)
        {
        }
    }
}
