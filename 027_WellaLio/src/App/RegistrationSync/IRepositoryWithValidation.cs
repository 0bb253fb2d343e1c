namespace App.RegistrationSync;

internal interface IRepositoryWithValidation<T>
{
}
