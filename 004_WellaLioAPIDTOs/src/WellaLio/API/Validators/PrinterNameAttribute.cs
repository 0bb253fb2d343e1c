/*
 * Accepts null; any other value must be a string that passes PrinterName.IsValid, so non-string
 * values fail.
 */
using System.ComponentModel.DataAnnotations;

namespace WellaLio.API.Validators
{
	public sealed class PrinterNameAttribute : ValidationAttribute
	{
		public PrinterNameAttribute()
		{
		}

		public override bool IsValid(object value)
		{
			return value == null || (value is string printerName && PrinterName.IsValid(printerName));
		}
	}
}
