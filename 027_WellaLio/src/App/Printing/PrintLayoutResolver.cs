namespace App.Printing;

internal sealed class PrintLayoutResolver
{
}
