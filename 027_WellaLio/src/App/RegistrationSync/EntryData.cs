namespace App.RegistrationSync;

internal sealed class EntryData
{
}
