using App.Serialization;
using Messages;
using Microsoft.Extensions.Logging;
using ReceiptMapping;
using VatRates;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Exceptions;
using WellaLio.Core.Printing;
using IPrinter = App.Serialization.IPrinter;

namespace WellaLio;

public sealed partial class Client : IDisposable
{
#if CLIENT_SECOND_COPY // OnRepositoryConnectionStateChanged is built once, from its fuller copy in Client.2.cs.
  private async void OnRepositoryConnectionStateChanged(object sender, RecordRepositoryConnectionStateChange e)
  {
    // Only a change to the default state resets the queue state; any other new state returns
    // without logging.
    if (e.NewState != default)
      return;

    Logger.LogInformation(Strings.RepositoryConnectionStateChanged);

    // This handler is async void, so the ObjectDisposedException caught below, which the watcher
    // can raise once it is disposed, is swallowed instead of escaping the event.
    try
    {
      using IDisposable _ = await queueWatcher.ObtainAsync(default).ConfigureAwait(false);

      Logger.LogInformation(Strings.QueueConnectionStateReset);

      // This is assigned while the watcher lock is held, so the reset cannot interleave with other
      // holders of that lock.
      queueItemsPrimary = ConnectionState.Unknown;
    }
    catch (ObjectDisposedException)
    {
    }
  }
#endif

  /// <summary>
  /// Asynchronously prints the receipt belonging to the specified <see cref="ReceiptId"/>.
  /// </summary>
  /// <param name="id">The receipt id.</param>
  /// <param name="cancellationToken">The cancellation token.</param>>
  /// <returns>An awaitable <see cref="Task"/>.</returns>
  /// <exception cref="ArgumentNullException"><paramref name="id"/> is <see langword="null"/>.</exception>
  public async Task<PrintResult> PrintListedAsync(ReceiptId id, CancellationToken cancellationToken = new CancellationToken())
  {
    if (id is null)
      throw new ArgumentNullException(nameof(id));

    ReceiptRegistrationRecordExchange exchange = await Repository.GetReceiptRegistrationAsync(id, cancellationToken).ConfigureAwait(false);
    // A missing record becomes ReceiptNotFoundException, reporting every part of the id.
    if (exchange is null)
      throw new ReceiptNotFoundException($"Requested receipt with following number ({id.Number}), month ({id.Month}), year ({id.Year}) and CashRegisterCode ({id.CashRegisterCode}) was not found.");

    return await PrintRegistrationRecordAsync(exchange.RequestRecord, cancellationToken).ConfigureAwait(false);
  }

  /// <summary>
  /// Asynchronously prints the receipt of the specified <see cref="ReceiptRegistrationRequestRecord"/>.
  /// </summary>
  /// <param name="record">The receipt record.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>An awaitable <see cref="Task"/>.</returns>
  /// <exception cref="ArgumentNullException"><paramref name="record"/> is <see langword="null"/>.</exception>
  private async Task<PrintResult> PrintRegistrationRecordAsync(ReceiptRegistrationRequestRecord record, CancellationToken cancellationToken = new CancellationToken())
  {
    _ = record ?? throw new ArgumentNullException(nameof(record));

    // The name is captured here so that a print failure reports the printer that was requested.
    PrinterName printerName = PrinterProvider.DefaultPrinterName;
    IPrinter printer = PrinterProvider.GetCachedOrDefaultPrinter(printerName);

    // The range covers only the record's creation instant, so the identity printed is the one
    // valid when the receipt was created, not the current one.
    DateTimeOffsetRange range = new(record.CreateDate);
    SingleIdentityFilter filter = new(record.Request.Data.CashRegisterCode, range);

    Identity identity;
    try
    {
      identity = await IdentityManager.GetSingleIdentityAsync(filter, cancellationToken).ConfigureAwait(false);
    }
    catch (IdentityNotFoundException e)
    {
      // This re-throws with a print-specific message and keeps the lookup failure as the inner
      // exception.
      throw new IdentityNotFoundException(Strings.PrintReceiptIdentityNotFound, e);
    }
    PrintDocument document = new(identity, record.Request, null);
    PrintingOptions options = new PrintingOptions();

    try
    {
      return await printer.PrintReceiptAsync(document, options, cancellationToken).ConfigureAwait(false);
    }
    catch (Exception cause)
    {
      // Any printing failure, cancellation included, is wrapped with the receipt id and request
      // external id, so callers see only PrintReceiptException.
      Identifier requestExternalId = record.Request.ExternalId;
      ReceiptId receiptId = record.Request.Data.ToReceiptId();
      throw new PrintReceiptException(Strings.UnableToPrintReceipt, printerName, receiptId, requestExternalId, cause);
    }
  }

  /// <summary>
  /// Asynchronously prints the receipt found by the specified <see cref="SingleReceiptRegistrationFilter"/>.
  /// </summary>
  /// <param name="filter">The receipt registration filter.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>An awaitable <see cref="Task"/>.</returns>
  /// <exception cref="ReceiptNotFoundException">Not receipt was found using the specified filter criteria.</exception> 
  public async Task<PrintResult> PrintAsync(SingleReceiptRegistrationFilter filter, CancellationToken cancellationToken = new CancellationToken())
  {
    ReceiptRegistrationRecordExchange exchange = await FetchReceiptRecordExchangeAsync(filter, cancellationToken).ConfigureAwait(false);
    return await PrintRegistrationRecordAsync(exchange.RequestRecord, cancellationToken).ConfigureAwait(false);
  }

  /// <summary>
  /// Asynchronously prints the specified <see cref="TextPrintContext"/> by using the default printer.
  /// </summary>
  /// <param name="textContext">The text print context.</param>
  /// <returns>An awaitable <see cref="Task"/>.</returns>
  /// <exception cref="ArgumentNullException"><paramref name="textContext"/> is <see langword="null"/>.</exception>
  public async Task<PrintResult> PrintTextAsync(TextPrintContext textContext, CancellationToken cancellationToken = new CancellationToken())
  {
    _ = textContext ?? throw new ArgumentNullException(nameof(textContext));

    IPrinter printer = PrinterProvider.GetCachedOrDefaultPrinter();
    PrintingOptions printingOptions = new PrintingOptions();
    // This stays null when the context has no cash register code, so the text prints without an
    // identity.
    Identity identity = null;

    if (textContext.CashRegisterCode is not null)
    {
      Subject subject = await SubjectProvider.GetAsync(textContext.CashRegisterCode, cancellationToken).ConfigureAwait(false);
      identity = subject.Identity;
    }

    NonfiscalReceipt printTask = new(textContext.Text, textContext.ContentFlags, identity);

    // The printer is initialized before printing the text.
    await printer.InitializeAsync(cancellationToken).ConfigureAwait(false);

    return await printer.PrintDefaultReceiptAsync(printTask, printingOptions, cancellationToken).ConfigureAwait(false);
  }

  /// <summary>
  /// Asynchronously processes the pending requests of the specified cash register.
  /// </summary>
  /// <param name="cashRegisterCode">The cash register code.</param>
  /// <param name="cancellationToken">The <see cref="CancellationToken"/>.</param>
  /// <returns>An awaitable <see cref="Task"/>.</returns>
  public async Task ProcessRequestsAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken = new())
  {
    ThrowIfDisposed();

    await SetProcessingStateAsync(true, cancellationToken).ConfigureAwait(false);

    SetProcessingState(false, cashRegisterCode);
  }

  /// <summary>
  /// Asynchronously registers the specified <see cref="RegistrationRequest"/>.
  /// </summary>
  /// <param name="registrationRequest">The registration request.</param>
  /// <param name="cancellationToken">The <see cref="CancellationToken"/>.</param>
  /// <returns>An awaitable <see cref="Task"/> with the <see cref="RegistrationResult"/> as task result.</returns>
  private async Task<RegistrationResult> RegisterAsync(RegistrationRequest registrationRequest, CancellationToken cancellationToken = new())
  {
    // Only receipt and location requests are routed; any other request type throws
    // NotImplementedException.
    if (registrationRequest is ReceiptRegistrationRequest receiptRequest)
    {
      return await ExecuteReceiptRegistrationAsync(receiptRequest, cancellationToken).ConfigureAwait(false);
    }
    else if (registrationRequest is LocationRegistrationRequest locationRequest)
    {
      return await ExecuteLocationRegistrationAsync(locationRequest, cancellationToken).ConfigureAwait(false);
    }
    else
    {
      throw new NotImplementedException(Strings.RegisterClientUnknownRegistrationRequestType);
    }
  }
}
