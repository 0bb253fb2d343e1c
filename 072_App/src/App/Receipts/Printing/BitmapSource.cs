namespace App.Receipts.Printing;

internal sealed class BitmapSource
{
}
