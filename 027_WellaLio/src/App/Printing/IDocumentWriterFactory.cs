namespace App.Printing;

internal interface IDocumentWriterFactory<T>
{
}
