/*
 * Data-annotation check that accepts null, and otherwise only strings for which
 * PrinterName.IsDefined returns true.
 */
using System.ComponentModel.DataAnnotations;
namespace WellaLio.API.Validators;

public sealed class PrinterNameAttribute : ValidationAttribute
{
    public override bool IsValid(object value)
    {
        if (value is null)
        {
            return true;
        }

        return value is string s && PrinterName.IsDefined(s);
    }
}
