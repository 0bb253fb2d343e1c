/*
 * Keeps an observable, in-memory list of payment types for the UI and answers lookups against it.
 * EnsureDataLoaded runs a NotificationTask whose loader asks the payment type manager for the
 * active types, and they are appended to the list when the task raises ValueLoaded.
 * DataStoreChangedEvent<PaymentType> patches from the Prism event aggregator are then applied to
 * the same list on the UI thread. Each change is re-raised through CollectionChanged. The Try
 * lookups read whatever the list holds at the moment of the call.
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
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Models;

internal sealed class PaymentTypeNotificationAwareCollection
    : IPaymentTypeNotificationAwareCollection, IDisposable
{
    private bool disposedValue;
    private readonly ObservableCollection<PaymentType> data;
    private readonly IDisposable eventSubscription;
    private readonly IPaymentTypeManager paymentTypeManager;

    public event NotifyCollectionChangedEventHandler? CollectionChanged;

    public PaymentTypeNotificationAwareCollection(
        IPaymentTypeManager paymentTypeManager,
        IEventAggregator eventAggregator)
    {
        this.paymentTypeManager = paymentTypeManager ?? throw new ArgumentNullException(nameof(paymentTypeManager));
        data = new ObservableCollection<PaymentType>();
        data.CollectionChanged += OnDataCollectionChanged;

        LoadDataTask = new NotificationTask<IReadOnlyList<PaymentType>>(ReloadDataAsync);
        LoadDataTask.ValueLoaded += OnDataLoaded;

        eventSubscription = eventAggregator
            .GetEvent<DataStoreChangedEvent<PaymentType>>()
            .Subscribe(OnPaymentTypeDataStoreChanged);
    }

    private NotificationTask<IReadOnlyList<PaymentType>> LoadDataTask { get; }

    public IReadOnlyCollection<PaymentType> GetItems()
    {
        return new ReadOnlyCollection<PaymentType>(data);
    }

    public INotifyCollectionChanged GetUnderlyingCollection()
    {
        return data;
    }

    private void OnDataCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        CollectionChanged?.Invoke(sender, e);
    }

    private void OnDataLoaded(object? sender, IReadOnlyList<PaymentType> data)
    {
        this.data.AddRange(data);
    }

    private void OnPaymentTypeDataStoreChanged(DataStoreChangedEventArgs<PaymentType> e)
    {
        DispatcherHelper.InvokeOnUI(() =>
        {
            // Runs on the UI thread, so list changes and the CollectionChanged events they raise
            // happen where bound WPF controls expect them.
            e.CollectionPatch.ApplyToVersionedCollection(data);
        });
    }

    private Task<IReadOnlyList<PaymentType>> ReloadDataAsync(CancellationToken cancellationToken)
    {
        return paymentTypeManager.GetAllActiveAsync(cancellationToken);
    }

    public Task EnsureDataLoaded()
    {
        return LoadDataTask.RefreshAsync();
    }

    public bool TryGetFirstActiveByCategory(PaymentTypeCategory category,
        [NotNullWhen(true)] out PaymentType? paymentType)
    {
        // Returns the first match in list order. When nothing matches, including before any load
        // has added items, paymentType is null and the result is false.
        paymentType = data.FirstOrDefault(i => i.Category == category && i.IsActive);
        return paymentType is not null;
    }

    public bool TryGetActiveByNumber(int number,
        [NotNullWhen(true)] out PaymentType? paymentType)
    {
        // IsActive is checked here as well. With two entries numbered 3, where the first is
        // inactive and a later one is active, the later one is returned.
        paymentType = data.FirstOrDefault(i => i.Number == number && i.IsActive);
        return paymentType is not null;
    }

    private void Dispose(bool disposing)
    {
        // Guarded by disposedValue, so repeated Dispose calls end the subscription only once.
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
