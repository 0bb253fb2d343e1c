/*
 * Receipt printer whose BeginDocument hides the base one to return the specific writer type.
 */
using System;

namespace EscPosRendering
{
	internal interface IDocumentPrinter<TWriter> : IReceiptPrinter, IDisposable where TWriter : IStreamWriter
	{
		new TWriter BeginDocument();
	}
}
