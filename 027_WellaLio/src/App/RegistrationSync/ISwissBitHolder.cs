namespace App.RegistrationSync;

internal interface ISwissBitHolder
{
}
