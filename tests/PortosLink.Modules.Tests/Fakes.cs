using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Modules.FileInteractivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using System.Reactive.Disposables;
using System.Security;

namespace PortosLink.Modules.Tests;

/// <summary>
/// A progress that drops every update (the services report to the activity dialogs).
/// </summary>
internal sealed class NoProgress<T> : IProgress<T>
{
    public void Report(T value)
    {
    }
}

/// <summary>
/// The server's customer accounts, in memory.
/// </summary>
internal sealed class InMemoryCustomerManager : ICustomerManager
{
    /// <summary>
    /// Numbers the customers created without an id.
    /// </summary>
    private int lastId;

    public InMemoryCustomerManager(params Customer[] customers)
    {
        Customers.AddRange(customers);
    }

    public List<Customer> Customers { get; } = new();

    public Task<IQueryResult<Customer>> GetAllAsync(CustomerQuery query, CancellationToken cancellationToken)
        => Task.FromResult<IQueryResult<Customer>>(new QueryResult<Customer>(query, Customers.ToList(), Customers.Count));

    public Task<Customer> CreateOrUpdateAsync(Customer customer, CancellationToken cancellationToken)
    {
        // A new customer gets created-1, created-2 and so on. The tests use plain numbers as ids,
        // so the two never collide.
        if (string.IsNullOrEmpty(customer.Id))
        {
            customer.Id = $"created-{++lastId}";
        }

        // An update removes the stored customer and appends the new one, so it moves to the end of
        // the list. Tests that care about order sort by Id.
        Customers.RemoveAll(i => i.Id == customer.Id);
        Customers.Add(customer);
        return Task.FromResult(customer);
    }

    public Task<Customer> DeleteByIdAsync(string cardId, CancellationToken cancellationToken)
    {
        // Single throws unless exactly one customer has this Id. The value is matched against
        // Customer.Id.
        var customer = Customers.Single(i => i.Id == cardId);
        Customers.Remove(customer);
        return Task.FromResult(customer);
    }

    /// <summary>
    /// Members the tests don't use throw, so an unexpected call fails the test at once.
    /// </summary>
    public Task<Customer> GetByIdAsync(string id, CancellationToken cancellationToken) => throw new NotSupportedException();

    public Task<Customer> GetByCardSerialNumberOrNullAsync(string cardSerialNumber, CancellationToken cancellationToken) => throw new NotSupportedException();
}

/// <summary>
/// A server whose domestic currency is the euro.
/// </summary>
internal sealed class EuroCurrencyManager : ICurrencyManager
{
    public Task<Currency> GetDomesticAsync(CancellationToken cancellationToken) => Task.FromResult(new Currency { Label = "EUR" });

    public Task<Currency> CreateAsync(Currency currency, CancellationToken cancellationToken) => throw new NotSupportedException();

    public Task<Currency> CreateOrUpdateAsync(Currency currency, CancellationToken cancellationToken) => throw new NotSupportedException();

    public Task<Currency> DeleteAsync(string label, CancellationToken cancellationToken) => throw new NotSupportedException();

    public Task<IReadOnlyList<Currency>> GetAllAsync(CurrencyQuery query, CancellationToken cancellationToken) => throw new NotSupportedException();

    public Task<Currency> GetByLabelAsync(string label, CancellationToken cancellationToken) => throw new NotSupportedException();
}

/// <summary>
/// Settings with nothing saved: each module reads its defaults.
/// </summary>
internal sealed class DefaultAppSettings : IReadOnlyAppSettings
{
    /// <summary>
    /// Slovak, the language of the texts the tests compare.
    /// </summary>
    public string Culture => "sk-SK";

    /// <summary>
    /// Never raised: these settings don't change.
    /// </summary>
    public event EventHandler<IReadOnlyAppSettings>? Changed;

    /// <summary>
    /// Each module gets a new TSettings, that is, its defaults. The objectFactory is ignored.
    /// </summary>
    public TSettings GetModuleSettings<TSettings>(string moduleName, ObjectFactory? objectFactory = null) where TSettings : class, new() => new();

    /// <summary>
    /// No change is ever signalled, so the returned token has nothing to release.
    /// </summary>
    public IDisposable GetModuleSettingsChangeToken(string moduleName, Action moduleSettingsChangedCallback) => Disposable.Empty;

    public TSettings GetSectionSettings<TSettings>(string sectionName, ObjectFactory? objectFactory = null) where TSettings : class, new() => throw new NotSupportedException();

    public IDisposable GetSettingsChangeToken(Action settingsChangedCallback) => throw new NotSupportedException();

    public IDisposable GetSectionSettingsChangeToken(string sectionName, Action sectionSettingsChangedCallback) => throw new NotSupportedException();
}

/// <summary>
/// The file dialogs, answered with the given path.
/// </summary>
internal sealed class FileDialogs(string path) : IFileInteractionService
{
    /// <summary>
    /// The assignment yields the path, so the dialog counts as confirmed exactly when a path was
    /// given. A null path acts as a cancel.
    /// </summary>
    public bool RaiseSaveFileDialog(SaveFileDialogOptions options, out string filePath) => (filePath = path) != null;

    public bool RaiseSelectDirectoryDialog(SelectDirectoryDialogOptions options, out string directoryPath) => (directoryPath = path) != null;

    public bool RaiseSelectFileDialog(SelectFileDialogOptions options, out string filePath) => throw new NotSupportedException();
}

/// <summary>
/// The dialogs and snackbars the user would see: the first notification or snackbar completes <see cref="Shown"/>.
/// </summary>
internal sealed class ShownMessages : IInteractionService, IProgressActivityTerminationToken
{
    /// <summary>
    /// RunContinuationsAsynchronously keeps the test's awaiting code off the thread that calls
    /// TrySetResult inside the view model.
    /// </summary>
    public TaskCompletionSource<object> Shown { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public IProgress<ProgressUpdate> Progress => throw new NotSupportedException();

    public void TerminateActivity()
    {
    }

    /// <summary>
    /// This object is itself the progress dialog's token, and its TerminateActivity does nothing.
    /// </summary>
    public Task<IProgressActivityTerminationToken> RaiseProgressActivityAsync(ActivityOptions options) => Task.FromResult<IProgressActivityTerminationToken>(this);

    /// <summary>
    /// TrySetResult keeps only the first message. Later ones return false and are dropped.
    /// </summary>
    public Task RaiseNotificationAsync(NotificationOptions options) => Task.FromResult(Shown.TrySetResult(options));

    public Task RaiseSnackbarAsync(SnackbarOptions options) => Task.FromResult(Shown.TrySetResult(options));

    public Task<IActivityTerminationToken> RaiseActivityAsync(ActivityOptions options) => throw new NotSupportedException();

    public Task<IMultiStageProgressActivityTerminationToken> RaiseMultiStageProgressActivityAsync(ActivityOptions options) => throw new NotSupportedException();

    public Task<ConfirmationButtons> RaiseConfirmationAsync(ConfirmationOptions options) => throw new NotSupportedException();

    public Task<ISelectionResult<T>> RaiseSelectionAsync<T>(SelectionDialogOptions<T> options) => throw new NotSupportedException();

    public Task<IMultiSelectionResult<T>> RaiseMultiSelectionAsync<T>(MultiSelectionDialogOptions<T> options) => throw new NotSupportedException();

    public Task<SecureString> RaisePasswordPromptAsync(PromptOptions options) => throw new NotSupportedException();

    public Task<string> RaisePromptAsync(PromptOptions options) => throw new NotSupportedException();

    public Task<decimal?> RaiseNumericPromptAsync(NumericPromptOptions options) => throw new NotSupportedException();
}

/// <summary>
/// Nobody signed in.
/// </summary>
internal sealed class SignedOut : IAuthManager
{
    /// <summary>
    /// An anonymous principal, so modules see nobody signed in.
    /// </summary>
    public IPortosPrincipal User { get; } = PortosPrincipal.CreateAnonymous();

    public IDisposable GetUserChangedToken(Action<IPortosPrincipal?> userChangeHandler) => Disposable.Empty;

    public Task<IPortosPrincipal?> SignInAsync(AuthCredentials credentials, CancellationToken cancellationToken) => throw new NotSupportedException();

    public Task SignOutAsync(CancellationToken cancellationToken) => throw new NotSupportedException();
}

/// <summary>
/// The server's fiscal printers; counts the reads of the whole list.
/// </summary>
internal sealed class InMemoryFiscalManager(params Fiscal[] fiscals) : IFiscalManager
{
    /// <summary>
    /// Counts only calls to GetAllAsync(cancellationToken). The test expects one, however often the
    /// list is loaded.
    /// </summary>
    public int Reads { get; private set; }

    public Task<IReadOnlyList<Fiscal>> GetAllAsync(CancellationToken cancellationToken)
    {
        Reads++;
        // The same array on every call, so each read gives the same printers.
        return Task.FromResult<IReadOnlyList<Fiscal>>(fiscals);
    }

    public Task<IReadOnlyList<Fiscal>> GetAllAsync(FiscalQuery query, CancellationToken cancellationToken) => throw new NotSupportedException();

    public Task<IReadOnlyList<Fiscal>> GetAllActiveAsync(CancellationToken token) => throw new NotSupportedException();

    public Task<Fiscal> GetAsync(string fiscalName, CancellationToken token) => throw new NotSupportedException();

    public Task OpenDrawer(string fiscalName, CancellationToken token) => throw new NotSupportedException();

    public Task<DailySalesReport> DoCashTransfer(string fiscalName, CashTransfer cashTransfer, CancellationToken token) => throw new NotSupportedException();

    public Task PrintRecordCopy(string fiscalName, RecordCopyContext context, CancellationToken token) => throw new NotSupportedException();

    public Task PrintLastRecordCopy(string fiscalName, CancellationToken token) => throw new NotSupportedException();

    public Task PrintOverviewSalesReport(string fiscalName, CancellationToken token) => throw new NotSupportedException();

    public Task PrintIntervalSalesReport(string fiscalName, IntervalSalesReportContext context, CancellationToken token) => throw new NotSupportedException();

    public Task<DailySalesReport> PrintDailySalesReport(string fiscalName, CancellationToken token) => throw new NotSupportedException();

    public Task PrintDailySalesReportCopy(string fiscalName, DailySalesReportCopyContext context, CancellationToken token) => throw new NotSupportedException();

    public Task PrintLastDailySalesReportCopy(string fiscalName, CancellationToken token) => throw new NotSupportedException();

    public Task PrintNonfiscalRecord(string fiscalName, NonfiscalRecordContext nonfiscalRecord, CancellationToken token) => throw new NotSupportedException();
}
