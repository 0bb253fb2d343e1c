/*
 * Carries a PDF held in a memory stream and, once the base Write call returns, traces the path it
 * was written to.
 */
using System.IO;

namespace App.Receipts.Printing;

#pragma warning disable MA0048
sealed class PdfOutputFile: MemoryStreamWriter
{
	public PdfOutputFile(MemoryStream stream, bool isReadyToPrint)
		: base(stream, isReadyToPrint)
	{
	}

	public override void Write(string path)
	{
		base.Write(path);

		System.Diagnostics.Trace.TraceInformation($"The PDF file was saved at '{path}'.");
	}
}
#pragma warning restore MA0048
