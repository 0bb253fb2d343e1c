namespace App.RegistrationSync;

internal interface ISwissBitSession
{
}
