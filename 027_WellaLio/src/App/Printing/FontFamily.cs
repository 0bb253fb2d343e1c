namespace App.Printing;

internal readonly struct FontFamily
{
}
