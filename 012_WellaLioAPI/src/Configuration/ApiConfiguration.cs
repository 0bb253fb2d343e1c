/*
 * Combines a client configuration with API authentication, extension and CORS settings, and
 * exposes the client's sections through read-through properties. The CultureInfo and DataFilePath
 * setters do not change Client in place. They replace it with a `with` copy, so any other holder
 * of the old client object keeps the old values. Copies come in two depths: the copy constructor
 * and DeepClone clone every part, while With swaps in a given client and either shares or clones
 * the other parts, depending on its flag. Equality and hashing look only at the client, so
 * instances that differ only in authentication, extensions or CORS compare equal.
 * ApiConfigurationChanged pairs a configuration with a saved flag.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace WellaLio.API.Configuration;

public sealed class ApiConfiguration : IEquatable<ApiConfiguration>, IDeepCloneable<ApiConfiguration>
{
    public ApiConfiguration()
        : this(new ApiAuthenticationConfiguration(), new ClientConfiguration(), new ApiExtensionsConfiguration())
    {
    }

    public ApiConfiguration(ClientConfiguration clientConfiguration)
        : this(new ApiAuthenticationConfiguration(), clientConfiguration, new ApiExtensionsConfiguration())
    {
    }

    /// <summary>
    /// Every argument is required, and a null throws ArgumentNullException naming it. The passed
    /// objects are stored as they are, not copied, and Cors keeps its initializer default.
    /// </summary>
    internal ApiConfiguration(
        ApiAuthenticationConfiguration authentication,
        ClientConfiguration @clientConfiguration,
        ApiExtensionsConfiguration extensions
        )
    {
        Authentication = authentication ?? throw new ArgumentNullException(nameof(authentication));
        Client = @clientConfiguration ?? throw new ArgumentNullException(nameof(clientConfiguration));
        Extensions = extensions ?? throw new ArgumentNullException(nameof(extensions));
    }

    /// <summary>
    /// The setter is private, so only CultureInfo and DataFilePath can replace the client. Outside
    /// code reads it through GetClientConfiguration.
    /// </summary>
    private ClientConfiguration Client { get; set; }
    public ApiAuthenticationConfiguration Authentication { get; }

    /// <summary>
    /// Cors is cloned here as well, because it has its own initializer and is not set through the
    /// internal constructor.
    /// </summary>
    public ApiConfiguration(ApiConfiguration configuration)
    {
        _ = configuration ?? throw new ArgumentNullException(nameof(configuration));

        Authentication = configuration.Authentication.DeepClone();
        Client = configuration.Client.DeepClone();
        Extensions = configuration.Extensions.DeepClone();
        Cors = configuration.Cors.DeepClone();
    }

    /// <summary>
    /// Returns the held instance rather than a copy.
    /// </summary>
    public ClientConfiguration GetClientConfiguration() => Client;

    /// <summary>
    /// With deepClone false, the result shares the Authentication, Extensions and Cors objects with
    /// this instance, so a change to one of them shows in both.
    /// </summary>
    public ApiConfiguration With(ClientConfiguration configuration, bool deepClone = false)
    {
        var auth = deepClone ? Authentication.DeepClone() : Authentication;
        var client = deepClone ? configuration.DeepClone() : configuration;
        var extensions = deepClone ? Extensions.DeepClone() : Extensions;

        var configuration2 = new ApiConfiguration(auth, client, extensions) { Cors = deepClone ? Cors.DeepClone() : Cors };
        return configuration2;
    }

    public CultureInfo CultureInfo
    {
        get => Client.CultureInfo;
        set => Client = Client with { CultureInfo = value ?? throw new ArgumentNullException(nameof(value)) };
    }
    public string DataFilePath
    {
        get => Client.DataFilePath;
        set
        {
            // Whitespace-only paths such as "  " are rejected along with null and empty ones.
            if (string.IsNullOrWhiteSpace(value))
                throw new ArgumentException("Hodnota nesmie byť prázdna", nameof(value));

            Client = Client with { DataFilePath = value };
        }
    }
    /// <summary>
    /// These return the client's sections directly, without copying, so changing a section alters
    /// the client this instance holds.
    /// </summary>
    public StorageConfiguration Storage => Client.Storage;
    public GarleLiaClientConfiguration GarleLiaClient => Client.GarleLiaClient;
    public QueueProcessorConfiguration QueueProcessor => Client.QueueProcessor;
    public DateTimeProviderConfiguration DateTimeProvider => Client.DateTimeProvider;
    public InternetConnectivityMonitorConfiguration ConnectivityMonitor => Client.ConnectivityMonitor;
    public PrintersConfiguration Printers => Client.Printers;
    public ApiExtensionsConfiguration Extensions { get; }
    public ApiCorsConfigurationDto Cors { get; init; } = new();

    #region Conversion

    #region IEquatable

    /// <summary>
    /// Authentication and extensions are left out of the hash, as Equals compares only the client.
    /// </summary>
    public override int GetHashCode()
    {
        var hash = new HashCode();
        hash.Add(Client);
        var hashCode = hash.ToHashCode();
        return hashCode;
    }

    public override bool Equals(object? obj) => Equals(obj as ApiConfiguration);
    public bool Equals(ApiConfiguration? other) => Equals(this, other);
    /// <summary>
    /// Neither type overloads ==, so the first check is reference equality. It covers the same
    /// instance and two nulls; exactly one null then returns false.
    /// </summary>
    public static bool Equals(ApiConfiguration? first, ApiConfiguration? second)
    {
        if (first == second) return true;

        if (first == null || second == null) return false;

        return ClientConfiguration.Equals(first.Client, second.Client);
    }

    #endregion

    public ApiConfiguration DeepClone() => new(this);
    object IDeepCloneable.DeepClone() => DeepClone();

    #endregion
}

/// <summary>
/// Payload for configuration update notifications. Saved tells whether the configuration was
/// written to storage.
/// </summary>
public class ApiConfigurationChanged
{
    internal ApiConfigurationChanged(ApiConfiguration configuration, bool saved)
    {
        Configuration = configuration;
        Saved = saved;
    }

    public ApiConfiguration Configuration { get; }
    public bool Saved { get; }
}
