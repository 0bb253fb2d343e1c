/*
 * Carries a finished byte array of printer commands as a stream writer.
 */
namespace App.Receipts.Printing
{
	internal sealed class PrintBuffer : MemoryStreamWriter
	{
		public PrintBuffer(byte[] data)
			: base(data)
		{
		}
	}
}
