namespace App.RegistrationSync;

internal enum StorageStateResult
{
    Offline,
}
