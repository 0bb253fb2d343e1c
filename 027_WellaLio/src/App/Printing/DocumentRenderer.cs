namespace App.Printing;

internal abstract class DocumentRenderer
{
}
