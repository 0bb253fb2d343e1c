/*
 * Creates stream writers; the typed factory hides CreateWriter to narrow its return type.
 */
namespace EscPosRendering
{
	internal interface IWriterFactory
	{
		IStreamWriter CreateWriter();
	}
}
