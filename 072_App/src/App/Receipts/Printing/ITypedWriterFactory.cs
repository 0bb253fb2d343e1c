/*
 * Writer factory whose CreateWriter hides the base one to return the specific writer type.
 */
using EscPosRendering;

namespace App.Receipts.Printing
{
	internal interface ITypedWriterFactory<TWriter> : IWriterFactory where TWriter : IStreamWriter
	{
		new TWriter CreateWriter();
	}
}
