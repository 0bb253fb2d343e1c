namespace Commands;

internal sealed class RegistrationSettings
{
}
