namespace App.RegistrationSync;

internal sealed class FileNameContext
{
}
