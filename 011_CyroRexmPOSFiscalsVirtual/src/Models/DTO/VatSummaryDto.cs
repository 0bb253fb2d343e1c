/*
 * Plain VAT row for the report DTO, holding a category, its rate and the income in that category.
 */
namespace CyroRex.mPOS.Fiscals.Virtual.Models.DTO
{
	public sealed class VatSummaryDto
	{
		public byte Category { get; set; }

		public byte Rate { get; set; }

		public decimal Income { get; set; }
	}
}
