namespace App.Serialization;

internal enum PrintTextOptions
{
    DisablePageBreakToken,
    DisablePageBreakTokenOrQrCodeToken,
    None,
}
