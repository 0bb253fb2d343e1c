namespace App.Printing;

/// <summary>Lays out a receipt of type <typeparamref name="T"/> as a receipt document.</summary>
internal interface IDocumentWriterFactory<T>
{
	ReceiptDocumentFragment Render(T receipt);
}
