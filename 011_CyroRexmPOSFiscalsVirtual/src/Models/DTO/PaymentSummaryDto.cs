/*
 * Plain payment row for the report DTO, holding a category byte, its income and a name.
 */
namespace CyroRex.mPOS.Fiscals.Virtual.Models.DTO
{
	public sealed class PaymentSummaryDto
	{
		public byte Category { get; set; }

		public decimal Income { get; set; }

		public string Name { get; set; }
	}
}
