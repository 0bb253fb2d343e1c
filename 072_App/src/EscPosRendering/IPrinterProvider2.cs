/*
 * Returns all available entries as FontFamilyIndex values, or looks one up by name.
 */
using System.Collections.Generic;

namespace EscPosRendering
{
	internal interface IPrinterProvider2
	{
		IReadOnlyCollection<FontFamilyIndex> GetPrinters();

		FontFamilyIndex GetPrinter(string name);
	}
}
