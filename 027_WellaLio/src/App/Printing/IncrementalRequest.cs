namespace App.Printing;

internal sealed class IncrementalRequest
{
}
