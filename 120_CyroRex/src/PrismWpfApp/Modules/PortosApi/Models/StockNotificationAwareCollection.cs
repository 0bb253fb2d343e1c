/*
 * Keeps an observable, in-memory list of stock records for the UI. EnsureDataLoaded starts a
 * NotificationTask whose loader asks the stock manager for all stock, and the result is appended
 * when the task raises ValueLoaded. Later DataStoreChangedEvent<Stock> messages from the Prism
 * event aggregator deliver patches, which are applied to the list on the UI thread. Every change
 * is passed on through CollectionChanged.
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

internal sealed class StockNotificationAwareCollection
    : IStockNotificationAwareCollection, IDisposable
{
    private bool disposedValue;
    private readonly ObservableCollection<Stock> data;
    private readonly IDisposable eventSubscription;
    private readonly IStockManager stockManager;

    public event NotifyCollectionChangedEventHandler? CollectionChanged;

    public StockNotificationAwareCollection(
        IStockManager stockManager,
        IEventAggregator eventAggregator)
    {
        this.stockManager = stockManager ?? throw new ArgumentNullException(nameof(stockManager));
        data = new ObservableCollection<Stock>();
        data.CollectionChanged += OnDataCollectionChanged;

        LoadDataTask = new NotificationTask<IReadOnlyList<Stock>>(ReloadDataAsync);
        LoadDataTask.ValueLoaded += OnDataLoaded;

        // Subscribed last, after the list and its forwarding handler exist, so a patch that
        // arrives right away lands in a ready list.
        eventSubscription = eventAggregator
            .GetEvent<DataStoreChangedEvent<Stock>>()
            .Subscribe(OnPaymentTypeDataStoreChanged);
    }

    private NotificationTask<IReadOnlyList<Stock>> LoadDataTask { get; }

    public IReadOnlyList<Stock> GetItems()
    {
        // A read-only wrapper over the live list, not a copy, so items loaded or patched later
        // appear through it.
        return new ReadOnlyCollection<Stock>(data);
    }

    public INotifyCollectionChanged GetUnderlyingCollection()
    {
        return data;
    }

    private void OnDataCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Re-raised with the list as sender, not this object.
        CollectionChanged?.Invoke(sender, e);
    }

    private void OnDataLoaded(object? sender, IReadOnlyList<Stock> data)
    {
        this.data.AddRange(data);
    }

    private void OnPaymentTypeDataStoreChanged(DataStoreChangedEventArgs<Stock> e)
    {
        // Moved to the UI thread because the event may come from any thread while the list may be
        // bound to WPF controls.
        DispatcherHelper.InvokeOnUI(() =>
        {
            e.CollectionPatch.ApplyToVersionedCollection(data);
        });
    }

    private Task<IReadOnlyList<Stock>> ReloadDataAsync(CancellationToken cancellationToken)
    {
        return stockManager.GetAllAsync(cancellationToken);
    }

    public Task EnsureDataLoaded()
    {
        return LoadDataTask.RefreshAsync();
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
