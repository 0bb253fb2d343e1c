using System;

namespace EscPosRendering
{
	/// <summary>
	/// Values are flags and combine, so RemovePageBreak | RemoveQrCode gives 3.
	/// </summary>
	[Flags]
	internal enum PrintFontStyles : int
	{
		None = 0,

		RemovePageBreak = 1,

		RemoveQrCode = 2,
	}
}
