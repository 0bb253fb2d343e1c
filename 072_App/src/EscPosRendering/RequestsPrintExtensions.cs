/*
 * Chooses the printer for a request print session: sessions filtered to failed registration
 * records get the titled printer, and any other session, including one with no filter, gets the
 * regular document printer.
 */
using App.Receipts.Printing;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;

namespace EscPosRendering
{
	internal static class RequestsPrintExtensions
	{
		internal static ITypedWriterFactory<TWriter> CreateWriter<TWriter>(this PrintSession<RequestsPrintContext, TWriter> session)
			where TWriter : IStreamWriter
		{
			if (session.Context.Filter?.ProcessStatus == RegistrationRecordProcessStatus.Failed)
			{
				return new TitledRequestsPrinter<TWriter>(session);
			}

			return new RequestsDocumentPrinter<TWriter>(session);
		}
	}
}
