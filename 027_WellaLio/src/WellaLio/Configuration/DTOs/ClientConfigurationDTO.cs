using System.Globalization;

using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs;

/// <summary>
///   Represents a DTO of <see cref="ClientConfiguration" />.
/// </summary>
/// <inheritdoc />
/// <seealso cref="ClientConfiguration" />
public class ClientConfigurationDTO : ValidatableObject {
    /// <summary>
    ///   Initializes a new instance of the <see cref="ClientConfigurationDTO" /> class.
    /// </summary>
    public ClientConfigurationDTO() : base(ClientConfigurationDTOValidator<ClientConfigurationDTO>.Instance) {
        // Every section starts as an empty DTO, so a fresh form has no null sections and its
        // culture is DefaultCultureInfo.
        CultureName = ClientConfiguration.DefaultCultureInfo.Name;
        Storage = new ClientStorageConfigurationDTO();
        GarleLiaClient = new ClientGarleLiaClientConfigurationDTO();
        QueueProcessor = new ClientQueueProcessorConfigurationDTO();
        DateTimeProvider = new ClientDateTimeProviderConfigurationDTO();
        ConnectivityMonitor = new ClientInternetConnectivityMonitorConfigurationDTO();
        Printers = new ClientPrintersConfigurationDTO();
        QrPayments = new ClientQrPaymentsConfigurationDTO();
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="ClientConfigurationDTO" /> class using another
    ///   instance of <see cref="ClientConfigurationDTO" />.
    /// </summary>
    /// <param name="dto">The client configuration dto whose values are to be copied.</param>
    /// <exception cref="ArgumentNullException"><paramref name="dto" /> is <see langword="null" />.</exception>
    public ClientConfigurationDTO(ClientConfigurationDTO dto) : base(dto) {
        if (dto is null) {
            throw new ArgumentNullException(nameof(dto));
        }

        CultureName = dto.CultureName;
        // Sections are deep-cloned, so edits to this copy do not reach dto. A null section stays
        // null here, unlike in the parameterless constructor.
        Storage = dto.Storage?.DeepClone();
        GarleLiaClient = dto.GarleLiaClient?.DeepClone();
        QueueProcessor = dto.QueueProcessor?.DeepClone();
        DateTimeProvider = dto.DateTimeProvider?.DeepClone();
        ConnectivityMonitor = dto.ConnectivityMonitor?.DeepClone();
        Printers = dto.Printers?.DeepClone();
        QrPayments = dto.QrPayments?.DeepClone();
    }


    /// <summary>
    ///   Initializes a new instance of the <see cref="ClientConfigurationDTO" /> class.
    /// </summary>
    protected ClientConfigurationDTO(ClientConfigurationDTOValidator<ClientConfigurationDTO> validator)
        : base(validator) { }


    /// <summary>
    ///   Initializes a new instance of the <see cref="ClientConfigurationDTO" /> class from the
    ///   <see cref="ClientConfiguration" />.
    /// </summary>
    /// <param name="configuration">The configuration whose values are to be copied.</param>
    /// <exception cref="ArgumentNullException"><paramref name="configuration" /> is <see langword="null" />.</exception>
    public ClientConfigurationDTO(ClientConfiguration configuration) : this() {
        // this() has already filled the default sections; BindFrom then replaces all of them.
        if (configuration is null) {
            throw new ArgumentNullException(nameof(configuration));
        }

        BindFrom(configuration);
    }

    /// <summary>
    ///   A culture identifier.
    /// </summary>
    public string? CultureName { get; set; }

    /// <summary>
    ///   The current storage configuration.
    /// </summary>
    /// <value>The storage configuration.</value>
    public ClientStorageConfigurationDTO? Storage { get; set; }

    /// <summary>
    ///   Gets or sets the GarleLia client configuration.
    /// </summary>
    /// <value>The API client configuration.</value>
    public ClientGarleLiaClientConfigurationDTO? GarleLiaClient { get; set; }

    /// <summary>
    ///   The current queue processor configuration.
    /// </summary>
    /// <value>The queue processor configuration.</value>
    public ClientQueueProcessorConfigurationDTO? QueueProcessor { get; set; }

    /// <summary>
    ///   The current date time provider configuration.
    /// </summary>
    /// <value>The date time provider configuration.</value>
    public ClientDateTimeProviderConfigurationDTO? DateTimeProvider { get; set; }

    /// <summary>
    ///   The current Internet connectivity monitor configuration.
    /// </summary>
    /// <value>The Internet connectivity monitor configuration.</value>
    public ClientInternetConnectivityMonitorConfigurationDTO? ConnectivityMonitor { get; set; }

    /// <summary>
    ///   The current printers configuration.
    /// </summary>
    /// <value>The printers configuration.</value>
    public ClientPrintersConfigurationDTO? Printers { get; set; }

    /// <summary>
    ///   Gets or sets the QR payment configuration.
    /// </summary>
    /// <value>The QR payment configuration.</value>
    public ClientQrPaymentsConfigurationDTO? QrPayments { get; set; }

    /// <summary>
    ///   Initializes or recreates the properties of this instance with the values of the specified
    ///   <paramref name="configuration" />.
    /// </summary>
    /// <param name="configuration">The source configuration.</param>
    /// <exception cref="ArgumentNullException"><paramref name="configuration" /> is <see langword="null" />.</exception>
    public void BindFrom(ClientConfiguration configuration) {
        if (configuration is null) {
            throw new ArgumentNullException(nameof(configuration));
        }

        // Only the culture name is kept; ToClientConfiguration turns it back into a CultureInfo.
        CultureName = configuration.CultureInfo.Name;

        // Each section gets a new DTO built from the configuration, so earlier edits on this
        // instance are discarded.
        Storage = new ClientStorageConfigurationDTO(configuration.Storage);
        GarleLiaClient = new ClientGarleLiaClientConfigurationDTO(configuration.GarleLiaClient);
        QueueProcessor = new ClientQueueProcessorConfigurationDTO(configuration.QueueProcessor);
        DateTimeProvider = new ClientDateTimeProviderConfigurationDTO(configuration.DateTimeProvider);

        ConnectivityMonitor = new ClientInternetConnectivityMonitorConfigurationDTO(configuration.ConnectivityMonitor);

        Printers = new ClientPrintersConfigurationDTO(configuration.Printers);

        QrPayments = new ClientQrPaymentsConfigurationDTO(configuration.QrPayments);
    }

    /// <summary>
    ///   Creates a new instance of <see cref="ClientConfiguration" /> with the same property values as this DTO dto.
    /// </summary>
    /// <param name="originalConfiguration">The original configuration.</param>
    /// <returns>The new client configuration object.</returns>
    public ClientConfiguration ToClientConfiguration(ClientConfiguration? originalConfiguration = null) {
        // Validation runs first, so no configuration is built from a form that fails it.
        EnsureValidity();

        // Null sections fall back to default configuration objects. CultureName is resolved with
        // CultureInfo.GetCultureInfo, and DefaultCultureInfo is passed as the fallback. Only
        // Printers receives the printers of originalConfiguration; every other section is built
        // from this DTO alone, so passing an original configuration affects nothing else.
        return new ClientConfiguration {
            CultureInfo = Mask.NullOrEmpty(this.CultureName, CultureInfo.GetCultureInfo, ClientConfiguration.DefaultCultureInfo),
            Storage = Storage?.ToStorageConfiguration() ?? new StorageConfiguration(),
            GarleLiaClient = this.GarleLiaClient?.ToConfiguration() ?? new GarleLiaClientConfiguration(),
            QueueProcessor = this.QueueProcessor?.ToConfiguration() ?? new QueueProcessorConfiguration(),
            DateTimeProvider = this.DateTimeProvider?.ToConfiguration() ?? new DateTimeProviderConfiguration(),
            ConnectivityMonitor = this.ConnectivityMonitor?.ToConfiguration() ?? new InternetConnectivityMonitorConfiguration(),
            Printers = Printers?.ToConfiguration(originalConfiguration?.Printers) ?? new PrintersConfiguration(),
            QrPayments = this.QrPayments?.ToConfiguration() ?? new QrPaymentsConfiguration()
        };
    }
}

/// <summary>
///   Provides a validator for the <see cref="ClientConfigurationDTO" /> class.
/// </summary>
/// <seealso cref="AbstractValidator{T}" />
public class ClientConfigurationDTOValidator : ClientConfigurationDTOValidator<ClientConfigurationDTO> { }
