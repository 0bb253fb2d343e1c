using CyroRex.Data.Storage.Exceptions;
using WellaLio.Configuration;

namespace WellaLio;

/// <summary>
/// No storage device was found.
/// </summary>
public class StorageNotFoundException : StorageException
{
    public StorageNotFoundException() : base("Úložisko sa nenašlo.")
    { }
}

/// <summary>
/// The storage device's model is not allowed in the e-Kasa environment of the cash register.
/// </summary>
public class StorageForbiddenGarleLiaEnvironmentException : StorageException
{
    public StorageForbiddenGarleLiaEnvironmentException(GarleLiaEnvironment environment)
        : base($"Úložisko nie je povolené v prostredí {environment}.")
    {
        Environment = environment;
    }

    public GarleLiaEnvironment Environment { get; }
}

/// <summary>
/// The storage device's manufacturer and model are not allowed.
/// </summary>
public class StorageForbiddenDeviceModelException : StorageException
{
    public StorageForbiddenDeviceModelException(string? manufacturer, string? model)
        : base($"Úložisko {manufacturer} {model} nie je povolené.")
    {
        Manufacturer = manufacturer;
        Model = model;
    }

    public string? Manufacturer { get; }

    public string? Model { get; }
}
