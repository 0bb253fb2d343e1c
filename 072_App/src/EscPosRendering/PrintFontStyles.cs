using System;

namespace EscPosRendering
{
	/// <summary>
	/// Values are flags and combine, so Bold | Italic gives 3.
	/// </summary>
	[Flags]
	internal enum PrintFontStyles : int
	{
		None = 0,

		Bold = 1,

		Italic = 2,
	}
}
