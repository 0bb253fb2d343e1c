namespace App.Printing;

internal sealed class EscPosWriter
{
}
