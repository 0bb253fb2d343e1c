using System;
using WellaLio.Core.Printing;
using WellaLio.Core.Printing.Models;

namespace EscPosRendering
{
	/// <summary>
	/// A printer is IDisposable, so callers dispose it when finished.
	/// </summary>
	internal interface IReceiptPrinter : IDisposable
	{
		IFormatProvider FormatProvider { get; }

		uint CharactersPerLine { get; }

		void CutPaper();

		void WriteText(string text, TextFormats? formats = null, TextAlignment? alignment = null);

		void WriteDocument(NonEmptyText text);

		void WriteBlock(BarcodeData barcode);

		void PrintLogo(int logoIndex, LogoSize size = default(LogoSize), TextAlignment alignment = TextAlignment.Center);

		void Initialize();

		/// <summary>
		/// Starts a document: called before anything is written.
		/// </summary>
		void PrepareDocument();

		/// <summary>
		/// Ends a document: called after everything is written, before BeginDocument.
		/// </summary>
		void FinishDocument();

		void Flush();

		/// <summary>
		/// The returned writer is also IDisposable and needs disposing after use.
		/// </summary>
		IStreamWriter BeginDocument();
	}
}
