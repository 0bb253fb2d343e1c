namespace App.Serialization;

/// <summary>
/// Which tokens of a receipt text are left out when the text is printed.
/// </summary>
[Flags]
internal enum PrintTextOptions
{
    None = 0,
    DisablePageBreakToken = 1,
    DisablePageBreakTokenOrQrCodeToken = 2,
}
