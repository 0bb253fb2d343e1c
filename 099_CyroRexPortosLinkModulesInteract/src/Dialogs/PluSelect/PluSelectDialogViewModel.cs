/*
 * View model for a dialog that lets the user pick one Plu from a paged, filtered list loaded
 * through IPluManager. Opening the dialog applies the option texts and the type filter, subscribes
 * to pagination and filter changes, and starts a load. Filter edits are throttled by 200 ms before
 * they trigger a reload. ReloadPlusAsync runs under an async lock and skips a query whose hash
 * equals the last processed one; otherwise it sorts by name and replaces the list through the UI
 * dispatcher, selecting the first item. A positive close needs results for the current query and a
 * selection; closing adds the selection to the parameters, unsubscribes and resets the state.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Linq;
using System.Windows.Input;
using Nito.AsyncEx;
using CyroRex.Collections.Extensions;
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Link.Business.Services.Interactivity;
using CyroRex.PrismWpfApp.Core.Controls;
using CyroRex.PrismWpfApp.Core.Dialogs;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfExtensions.Helpers;
using Prism.Commands;
using Prism.Services.Dialogs;
using static Prism.Services.Dialogs.IDialogParametersExtensions;

namespace CyroRex.Portos.Link.Modules.Interactivity.Dialogs.PluSelect;

internal sealed class PluSelectDialogViewModel : DialogViewModelBase, IPluSelectDialogViewModel
{
    [AllowNull] private Plu selectedPlu;
    [AllowNull] private IDisposable filterChangedSubscription;
    [NotNull] private string confirmationActionName;
    [NotNull] private string cancelActionName;
    /// <summary>
    /// Hash of the filter and pagination for the last query that completed. It stays null before
    /// the first load and after closing, and an int never equals null, so the next load is not
    /// skipped.
    /// </summary>
    private int? lastProcessedQueryHash;
    private readonly IPluManager pluManager;
    /// <summary>
    /// Serializes reloads started by the load task and by the select-first command, so their
    /// queries never run at the same time.
    /// </summary>
    private readonly AsyncLock reloadLock = new();

    #region FallbackValues

    private const string ConfirmationActionNameFallbackValue = "Vybrať";
    private const string CancelActionNameFallbackValue = "Zrušiť";
    private const string TitleFallbackValue = "Vyhľadanie tovaru";
    private const int FilterChangedDelayMs = 200;

    #endregion

    public PluSelectDialogViewModel(IPluManager pluManager) : base(TitleFallbackValue)
    {
        this.pluManager = pluManager ?? throw new ArgumentNullException(nameof(pluManager));

        confirmationActionName = ConfirmationActionNameFallbackValue;
        cancelActionName = CancelActionNameFallbackValue;
        Plus = new ObservableCollection<Plu>();
        LoadPlusTask = new NotificationTask(ReloadPlusAsync);
        Filter = new PlusFilter();
        // Page sizes offered to the user.
        Pagination = new PaginationViewModel(new[] { 25, 100, 200, 500 });

        SelectFirstPluCommand = new DelegateCommand(OnSelectFirstPluAsync);
    }

    public ICommand SelectFirstPluCommand { get; }

    public IPlusFilter Filter { get; }

    public ObservableCollection<Plu> Plus { get; }

    [AllowNull]
    public Plu SelectedPlu
    {
        get => selectedPlu;
        set => SetProperty(ref selectedPlu, value, OnSelectedPluChanged);
    }

    public PaginationViewModel Pagination { get; }

    /// <inheritdoc/>
    IPagination IPluSelectDialogViewModel.Pagination => Pagination;

    public INotificationTask LoadPlusTask { get; }

    [NotNull]
    public string CancelActionName
    {
        get => cancelActionName;
        private set => SetProperty(ref cancelActionName, value);
    }

    [NotNull]
    public string ConfirmationActionName
    {
        get => confirmationActionName;
        private set => SetProperty(ref confirmationActionName, value);
    }

    private void OnPaginationChanged(object? sender, Pagination pagination)
    {
        LoadPlusTask.RefreshAsync(true);
    }

    private void AfterFilterChanged(PropertyChangedEventArgs e)
    {
        LoadPlusTask.RefreshAsync(true);
    }

    private void OnFilterPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // A filter edit changes the query hash at once, so a positive close may become disallowed;
        // CanExecute is re-queried immediately rather than after the throttle delay.
        CloseDialogCommand.RaiseCanExecuteChanged();
    }

    private void OnSelectedPluChanged()
    {
        CloseDialogCommand.RaiseCanExecuteChanged();
    }

    private async void OnSelectFirstPluAsync()
    {
        try
        {
            // Reloading first makes the list match the current filter; if the hash is unchanged,
            // nothing is fetched and the current selection stays.
            await ReloadPlusAsync(CancellationToken.None).ConfigureAwait(true);
        }
        catch (Exception)
        {
            // On any exception, including cancellation of the lock wait, the dialog stays open.
            return;
        }

        const ButtonResult buttonResult = ButtonResult.OK;

        // Closes only when CanCloseDialog agrees: the results must match the current query and a
        // Plu must be selected.
        if (CanCloseDialog(buttonResult))
        {
            Close(ButtonResult.OK);
        }
    }

    /// <summary>
    /// Combines the filter's hash (its search text and type, per PlusFilter.GetHashCode) with the
    /// pagination model's hash; equal hashes are treated as the same query.
    /// </summary>
    private int GetCurrentQueryHash() => HashCode.Combine(Filter, Pagination.Model);

    private async Task ReloadPlusAsync(CancellationToken cancellationToken)
    {
        // The lock is taken before the hash check, so two callers cannot both pass the check for
        // the same query.
        using var _ = await reloadLock.LockAsync(cancellationToken).ConfigureAwait(true);

        var queryHash = GetCurrentQueryHash();

        if (queryHash == lastProcessedQueryHash) return;

        var query = new PluQuery
        {
            Pagination = Pagination.Model,
            Sort =
            {
                new SortOption(typeof(Plu), nameof(Plu.Name), SortOrder.Ascending)
            }
        };

        // Copies the search text, when not blank, and the type, when set, onto the query's filter.
        Filter.BindTo(query.Filter);

        // The manager call runs on the thread pool; ConfigureAwait(true) resumes on the captured
        // context.
        var queryResult = await Task
            .Run(() => pluManager.GetAllAsync(query, cancellationToken))
            .ConfigureAwait(true);

        // Stored once the query has succeeded, so a caller that gets the lock next sees this query
        // as already handled.
        lastProcessedQueryHash = queryHash;

        Pagination.BindFrom(queryResult);

        // Null when the page is empty, which clears the selection.
        var firstPlu = queryResult.Items.Count > 0
            ? queryResult.Items[0]
            : null;

        // The bound collection and the selection are changed through the UI dispatcher.
        DispatcherHelper.InvokeOnUI(() =>
        {
            Plus.Clear();
            Plus.AddRange(queryResult.Items);

            SelectedPlu = firstPlu;
        });
    }

    public override void OnDialogOpened(IDialogParameters parameters)
    {
        base.OnDialogOpened(parameters);

        // Options are optional: when the key is absent, options is null, every text falls back to
        // its constant and the type filter is cleared.
        parameters.TryGetPluSelectDialogOptions(out var options);

        // A null result falls back to the constant title; the two button labels below follow the
        // same pattern.
        Title = options?.Title.AsNullIfWhiteSpace()
                ?? TitleFallbackValue;

        ConfirmationActionName = options?.ConfirmationActionName.AsNullIfWhiteSpace()
                                 ?? ConfirmationActionNameFallbackValue;

        CancelActionName = options?.CancelActionName.AsNullIfWhiteSpace()
                           ?? CancelActionNameFallbackValue;

        // This is set before the handlers below are attached, so the change triggers neither the
        // throttled reload nor the CanExecute refresh.
        Filter.Type = options?.PluType;

        // ModelChanged and filter subscriptions.
        Pagination.ModelChanged += OnPaginationChanged;
        // This handler runs on every filter change without delay, separately from the throttled
        // subscription below.
        Filter.PropertyChanged += OnFilterPropertyChanged;

        // Note: Subscribe to all property changes in `Filter`, but only when changes occur
        // at intervals of at least {FilterChangedDelayMs}.
        filterChangedSubscription = Observable
            .Throttle(
                Observable.FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(h => Filter.PropertyChanged += h, h => Filter.PropertyChanged -= h),
                TimeSpan.FromMilliseconds(FilterChangedDelayMs))
            .Subscribe(e => AfterFilterChanged(e.EventArgs));

        // Initial load for the freshly configured filter and pagination.
        LoadPlusTask.RefreshAsync(true);
    }

    protected override bool CanCloseDialog(ButtonResult buttonResult)
    {
        if (!base.CanCloseDialog(buttonResult)) return false;

        // Results that are not positive skip the query checks once the base class allows closing.
        if (!buttonResult.IsPositive()) return true;

        var queryHash = GetCurrentQueryHash();

        // For example, after typing in Search the hash differs from lastProcessedQueryHash until
        // the throttled reload completes, so OK stays disallowed until then.
        return queryHash == lastProcessedQueryHash
               && SelectedPlu is not null;
    }

    protected override void OnDialogClosing(ButtonResult buttonResult, IDialogParameters parameters)
    {
        base.OnDialogClosing(buttonResult, parameters);

        // The Plu key is added only on a positive close with a selection; LinkInteractionService
        // reads it for positive results.
        if (buttonResult.IsPositive() && SelectedPlu is not null)
        {
            parameters.SetPlu(SelectedPlu);
        }

        Pagination.ModelChanged -= OnPaginationChanged;
        Filter.PropertyChanged -= OnFilterPropertyChanged;

        // Disposing ends the throttled subscription and detaches its PropertyChanged handler.
        filterChangedSubscription?.Dispose();

        // Reset all.
        Filter.Search = null;
        // These resets run after all handlers are removed, so they trigger no reload; Type is set
        // again on the next opening.
        Pagination.Reset();
        Plus.Clear();
        SelectedPlu = null;
        // Cleared so the first query on the next opening always runs, even for an identical filter
        // and page.
        lastProcessedQueryHash = null;
    }
}
