namespace App.RegistrationSync;

internal sealed class QueryOptions
{
}
