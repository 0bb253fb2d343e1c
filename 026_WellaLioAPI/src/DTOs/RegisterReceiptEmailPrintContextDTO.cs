/*
 * Email variant of a receipt print context: it adds email printing options and turns the printer
 * name and options into a RegisterReceiptPrintContext.
 */
using FluentValidation;

using Newtonsoft.Json;
using WellaLio;
using WellaLio.API;
using WellaLio.API.DTOs;
using WellaLio.Validation;

namespace WellaLio.API.DTOs
{
	public sealed class RegisterReceiptEmailPrintContextDTO : RegisterReceiptPrintContextDTO
	{
		[JsonProperty(Required = Required.Always)]
		public RegisterReceiptEmailPrintContextOptionsDTO Options { get; set; }

		public override RegisterReceiptPrintContext ToRegisterReceiptPrintContext()
		{
			// If Options is null, a null options value is passed on instead of an exception being
			// thrown.
			EmailPrintingOptions options = Options?.ToPrintingOptions();

			RegisterReceiptPrintContext printContext = new RegisterReceiptPrintContext(PrinterName, options);
			return printContext;
		}
	}
}
