namespace App.Printing;

internal abstract class DocumentBase
{
}
