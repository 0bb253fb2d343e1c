/*
 * Carries the body text of one nonfiscal record.
 */
using CyroRex.Validation;

namespace CyroRex.mPOS.Core.Models
{
	public class NonfiscalRecordContext
	{
		public string RecordBody { get; set; }
	}
}
