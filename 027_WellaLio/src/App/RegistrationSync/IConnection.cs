namespace App.RegistrationSync;

internal interface IConnection
{
}
