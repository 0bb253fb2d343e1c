namespace App.Printing;

internal sealed class SmtpSettings
{
}
