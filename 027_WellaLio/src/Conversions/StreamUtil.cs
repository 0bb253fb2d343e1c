/*
 * Copies the rest of an input stream into a memory stream, starting at the output's current
 * position. A seekable input is read straight into the output's resized buffer; any other input
 * uses Stream.CopyTo.
 */
namespace Conversions;

internal static class StreamUtil
{
	public static void CopyTo(Stream input, MemoryStream output)
	{
		static void EnsureStreamLength(Stream input, MemoryStream output, long length)
		{
			int origin = (int)output.Position;
			// Example: output at position 10 with 50 input bytes left gives length 60, filling
			// bytes 10 to 59.
			int dataLength = (int)(input.Length - input.Position) + origin;
			output.SetLength(dataLength);
			byte[] tmp = output.GetBuffer();
			while (origin < dataLength)
			{
				origin += input.Read(tmp, origin, dataLength - origin);
			}
		}
	
		if (input.CanSeek)
		{
			EnsureStreamLength(input, output, input.Length);
		}
		else
		{
			input.CopyTo(output);
		}
	}
}
