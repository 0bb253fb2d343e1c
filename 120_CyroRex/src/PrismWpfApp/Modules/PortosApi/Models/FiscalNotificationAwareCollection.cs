/*
 * Keeps an observable, in-memory list of fiscal records for the UI. The list starts empty.
 * EnsureDataLoaded runs a NotificationTask whose loader asks the fiscal manager for every record,
 * and the results are appended to the list when the task raises ValueLoaded. Later
 * DataStoreChangedEvent<Fiscal> messages from the Prism event aggregator carry patches, which are
 * applied to the same list on the UI thread. Each change to the list is passed on through this
 * object's CollectionChanged, and Dispose ends the aggregator subscription.
 */
using CyroRex.Collections.Extensions;
using CyroRex.Portos.Core.Models;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Events;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models;
using CyroRex.PrismWpfExtensions.Helpers;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Models;

internal sealed class FiscalNotificationAwareCollection
    : IFiscalNotificationAwareCollection, IDisposable
{
    private bool disposedValue;
    /// <summary>
    /// The one list shared by the initial load, the patches and every reader. It is never replaced,
    /// so views handed out earlier stay attached to it.
    /// </summary>
    private readonly ObservableCollection<Fiscal> data;
    private readonly IDisposable eventSubscription;
    private readonly IFiscalManager fiscalManager;

    public event NotifyCollectionChangedEventHandler? CollectionChanged;

    public FiscalNotificationAwareCollection(
        IFiscalManager fiscalManager,
        IEventAggregator eventAggregator)
    {
        this.fiscalManager = fiscalManager ?? throw new ArgumentNullException(nameof(fiscalManager));
        data = new ObservableCollection<Fiscal>();
        // Hooked up before anything can add items, so both the loaded items and later patches
        // reach CollectionChanged.
        data.CollectionChanged += OnDataCollectionChanged;

        LoadDataTask = new NotificationTask<IReadOnlyList<Fiscal>>(ReloadDataAsync);
        LoadDataTask.ValueLoaded += OnDataLoaded;

        eventSubscription = eventAggregator
            .GetEvent<DataStoreChangedEvent<Fiscal>>()
            .Subscribe(OnFiscalDataStoreChanged);

    }

    private NotificationTask<IReadOnlyList<Fiscal>> LoadDataTask { get; }

    public IReadOnlyList<Fiscal> GetItems()
    {
        return new ReadOnlyCollection<Fiscal>(data);
    }

    public INotifyCollectionChanged GetUnderlyingCollection()
    {
        return data;
    }

    private void OnDataCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Forwards the list's own sender, so handlers see the ObservableCollection as sender
        // rather than this object.
        CollectionChanged?.Invoke(sender, e);
    }

    private void OnDataLoaded(object? sender, IReadOnlyList<Fiscal> data)
    {
        this.data.AddRange(data);
    }

    private void OnFiscalDataStoreChanged(DataStoreChangedEventArgs<Fiscal> e)
    {
        // Moved to the UI thread because the event may be published on another thread while the
        // list may be bound to WPF controls.
        DispatcherHelper.InvokeOnUI(() =>
        {
            e.CollectionPatch.ApplyToVersionedCollection(data);
        });
    }

    private Task<IReadOnlyList<Fiscal>> ReloadDataAsync(CancellationToken cancellationToken)
    {
        return fiscalManager.GetAllAsync(cancellationToken);
    }

    public Task EnsureDataLoaded()
    {
        // The fetched result reaches the list only through OnDataLoaded, never through the
        // returned task. Once loaded, the list is not fetched again (patches keep it current), so
        // it holds each fiscal once.
        return LoadDataTask.RefreshAsync(runOnCompleted: false);
    }

    private void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                eventSubscription.Dispose();
            }

            disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
