using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using WellaLio.Configuration;

namespace WellaLio;

/// <summary>
/// Represents configuration for the library client.
/// </summary>
public sealed record ClientConfiguration : IDeepCloneable<ClientConfiguration>
{
	/// <summary>
	/// Record equality compares these fields, so two configurations are equal only when the
	/// cultures are equal and every nested configuration record is equal by value.
	/// </summary>
	private readonly CultureInfo _cultureInfo;
	private readonly StorageConfiguration _storage;
	private readonly GarleLiaClientConfiguration _garleLiaClient;
	private readonly QueueProcessorConfiguration _queueProcessor;
	private readonly DateTimeProviderConfiguration _dateTimeProvider;
	private readonly InternetConnectivityMonitorConfiguration _connectivityMonitor;
	private readonly PrintersConfiguration _printers;
	private readonly QrPaymentsConfiguration _qrPayments;

	/// <summary>
	/// Gets the default culture information used across the library.
	/// </summary>
	public static CultureInfo DefaultCultureInfo => Constants.SkSkCultureInfo;

	/// <summary>
	/// Initializes a new instance of the <see cref="ClientConfiguration"/> class.
	/// </summary>
	public ClientConfiguration()
	{
		// Assigned through the init setters, so defaults pass the same null checks as values given
		// in an object initializer.
		CultureInfo = DefaultCultureInfo;
		Storage = new StorageConfiguration();
		GarleLiaClient = new GarleLiaClientConfiguration();
		QueueProcessor = new QueueProcessorConfiguration();
		DateTimeProvider = new DateTimeProviderConfiguration();
		ConnectivityMonitor = new InternetConnectivityMonitorConfiguration();
		Printers = new PrintersConfiguration();
		QrPayments = new QrPaymentsConfiguration();
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ClientConfiguration"/> class.
	/// </summary>
	/// <param name="configuration">An instance of <see cref="ClientConfiguration"/> to copy the values from.</param>
	public ClientConfiguration(ClientConfiguration configuration)
	{
		// A record's with-expression also copies through this constructor, so a with-copy gets its
		// own nested configurations instead of sharing them.
		if (configuration == null)
			throw new ArgumentNullException(nameof(configuration));

		// The culture is shared by reference; only the nested configurations are copied.
		CultureInfo = configuration.CultureInfo;
		DataFilePath = configuration.DataFilePath;
		Storage = new StorageConfiguration(configuration.Storage);
		GarleLiaClient = new GarleLiaClientConfiguration(configuration.GarleLiaClient);
		QueueProcessor = new QueueProcessorConfiguration(configuration.QueueProcessor);
		DateTimeProvider = new DateTimeProviderConfiguration(configuration.DateTimeProvider);
		ConnectivityMonitor = new InternetConnectivityMonitorConfiguration(configuration.ConnectivityMonitor);
		Printers = new PrintersConfiguration(configuration.Printers);
		QrPayments = new QrPaymentsConfiguration(configuration.QrPayments);
	}

	/// <summary>
	/// Gets the culture information.
	/// </summary>
	/// <value>
	/// An instance of a <see cref="CultureInfo"/>.
	/// </value>
	public CultureInfo CultureInfo
	{
		get => _cultureInfo;
		init
		{
			// Null is rejected at initialization, so every getter of this record returns a
			// non-null value.
			_cultureInfo = value ?? throw new ArgumentNullException(nameof(value));
		}
	}

	/// <summary>
	/// Gets the file name of the client's data.
	/// </summary>
	public string DataFilePath { get; init; } = "client.dat";

	/// <summary>
	/// Gets the <see cref="Storage"/> property used as the storage.
	/// </summary>
	/// <value>
	/// An instance of a <see cref="Storage"/>.
	/// </value>
	public StorageConfiguration Storage
	{
		get => _storage;
		init
		{
			_storage = value ?? throw new ArgumentNullException(nameof(value));
		}
	}

	/// <summary>
	/// Gets the garleLia client configuration.
	/// </summary>
	/// <value>
	/// An garleLia client configuration.
	/// </value>
	public GarleLiaClientConfiguration GarleLiaClient
	{
		get => _garleLiaClient;
		init
		{
			_garleLiaClient = value ?? throw new ArgumentNullException(nameof(value));
		}
	}

	/// <summary>
	/// Gets the queue processor configuration.
	/// </summary>
	/// <value>
	/// The queue processor configuration.
	/// </value>
	public QueueProcessorConfiguration QueueProcessor
	{
		get => _queueProcessor;
		init
		{
			_queueProcessor = value ?? throw new ArgumentNullException(nameof(value));
		}
	}

	/// <summary>
	/// Gets the date time provider configuration.
	/// </summary>
	/// <value>
	/// The date time provider configuration.
	/// </value>
	public DateTimeProviderConfiguration DateTimeProvider
	{
		get => _dateTimeProvider;
		init
		{
			_dateTimeProvider = value ?? throw new ArgumentNullException(nameof(value));
		}
	}

	/// <summary>
	/// Gets the connectivity monitor configuration.
	/// </summary>
	/// <value>
	/// The connectivity monitor configuration.
	/// </value>
	public InternetConnectivityMonitorConfiguration ConnectivityMonitor
	{
		get => _connectivityMonitor;
		init
		{
			_connectivityMonitor = value ?? throw new ArgumentNullException(nameof(value));
		}
	}

	/// <summary>
	/// Gets the printers configuration.
	/// </summary>
	/// <value>
	/// The printers configuration.
	/// </value>
	public PrintersConfiguration Printers
	{
		get => _printers;
		init
		{
			_printers = value ?? throw new ArgumentNullException(nameof(value));
		}
	}

	/// <summary>
	/// Gets the QR payments configuration.
	/// </summary>
	/// <value>
	/// The QR payments configuration.
	/// </value>
	public QrPaymentsConfiguration QrPayments
	{
		get => _qrPayments;
		init
		{
			_qrPayments = value ?? throw new ArgumentNullException(nameof(value));
		}
	}

	/// <summary>
	/// Indicates whether the current <see cref="ClientConfiguration"/> instance is equal to another <see cref="ClientConfiguration"/> instance.
	/// </summary>
	/// <param name="first">An instance of the first <see cref="ClientConfiguration"/> object to compare.</param>
	/// <param name="second">An instance of the second <see cref="ClientConfiguration"/> object to compare with the first instance.</param>
	/// <returns>
	/// <see langword="true"/> if the two instances are equal; otherwise, <see langword="false"/>.
	/// </returns>
	public static bool Equals(ClientConfiguration? first, ClientConfiguration? second)
	{
		// Also covers the case where both arguments are null.
		if (ReferenceEquals(first, second))
		{
			return true;
		}

		if (first is null || second is null)
		{
			return false;
		}

		// Both are non-null here, so the record's value equality decides.
		return first.Equals(second);
	}

	/// <inheritdoc />
	public ClientConfiguration DeepClone()
	{
		return new ClientConfiguration(this);
	}

	/// <inheritdoc />
	object IDeepCloneable.DeepClone()
	{
		return DeepClone();
	}

	/// <inheritdoc />
	public override string ToString()
	{
		var resultBuilder = new StringBuilder();

		// The prefix is "Configuration", not the type name.
		resultBuilder.Append("Configuration { ");
		// PrintMembers always returns true, so a space always precedes the closing brace.
		if (PrintMembers(resultBuilder))
		{
			resultBuilder.Append(' ');
		}

		resultBuilder.Append('}');

		return resultBuilder.ToString();
	}

	private bool PrintMembers(StringBuilder s)
	{
		// Each nested configuration prints itself inside this call, so a very deep chain throws
		// InsufficientExecutionStackException instead of overflowing the stack.
		RuntimeHelpers.EnsureSufficientExecutionStack();

		s.Append("CultureInfo = ");
		s.Append(CultureInfo);
		s.Append(", Storage = ");
		// Appending a nested record writes its own ToString output.
		s.Append(Storage);
		s.Append(", GarleLiaClient = ");
		s.Append(GarleLiaClient);
		s.Append(", QueueProcessor = ");
		s.Append(QueueProcessor);
		s.Append(", DateTimeProvider = ");
		s.Append(DateTimeProvider);
		s.Append(", ConnectivityMonitor = ");
		s.Append(ConnectivityMonitor);
		s.Append(", Printers = ");
		s.Append(Printers);
		s.Append(", QrPayments = ");
		s.Append(QrPayments);

		return true;
	}
}
