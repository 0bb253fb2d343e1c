/*
 * Pairs a receipt request entry with its response entry and exposes each through a typed property
 * that casts the base value.
 */
using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.Storage.Indexing.Domain
{
	internal sealed class ReceiptRegistrationEntryExchange : RegistrationEntryExchange
	{
		#region Construction and Destruction

		public ReceiptRegistrationEntryExchange(ReceiptRegistrationRequestEntry request, ReceiptRegistrationResponseEntry response)
			: base(request, response)
		{
		}

		#endregion

		#region Properties (Navigation)

		/// <summary>
		/// The cast passes null through but throws if the base holds another entry type.
		/// </summary>
		public new ReceiptRegistrationRequestEntry Request => (ReceiptRegistrationRequestEntry)base.Request;

		public new ReceiptRegistrationResponseEntry Response => (ReceiptRegistrationResponseEntry)base.Response;

		#endregion
	}
}
