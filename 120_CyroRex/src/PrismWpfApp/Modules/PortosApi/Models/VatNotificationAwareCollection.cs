/*
 * Mirrors the VAT records from GetAllAsync into a UI-bindable collection and keeps them current.
 * The constructor wires the inner ObservableCollection to re-raise changes through
 * CollectionChanged, appends each loaded batch from LoadDataTask, and subscribes to store patches
 * that are applied on the UI thread. It also offers a lookup by VAT category over the current
 * items.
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

internal sealed class VatNotificationAwareCollection : IVatNotificationAwareCollection
  {
    private bool disposedValue;
    /// <summary>
    /// Backing list for the read-only view and the forwarded change events; only load results and
    /// store patches modify it.
    /// </summary>
    private readonly ObservableCollection<Vat> data;
    private readonly IDisposable eventSubscription;
    private readonly IVatManager vatManager;

    public event NotifyCollectionChangedEventHandler? CollectionChanged;

    public VatNotificationAwareCollection(IVatManager vatManager, IEventAggregator eventAggregator)
    {
      this.vatManager = vatManager ?? throw new ArgumentNullException(nameof(vatManager));

      data = new ObservableCollection<Vat>();
      data.CollectionChanged += OnDataCollectionChanged;

      LoadDataTask = new NotificationTask<IReadOnlyList<Vat>>(ReloadDataAsync);
      LoadDataTask.ValueLoaded += OnDataLoaded;

      eventSubscription = eventAggregator.GetEvent<DataStoreChangedEvent<Vat>>().Subscribe(OnVatDataStoreChanged);
    }

    private NotificationTask<IReadOnlyList<Vat>> LoadDataTask { get; }

    /// <summary>
    /// Returns a read-only wrapper over the live list, so its count and items follow later changes.
    /// </summary>
    public IReadOnlyCollection<Vat> GetItems() => new ReadOnlyCollection<Vat>(data);

    public INotifyCollectionChanged GetUnderlyingCollection() => data;

    private void OnDataCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
      // Forwards the inner collection's event unchanged, with that collection as sender.
      CollectionChanged?.Invoke(sender, e);
    }

    private void OnDataLoaded(object? sender, IReadOnlyList<Vat> data)
    {
      // Adds the loaded rates after any existing items instead of clearing first.
      this.data.AddRange(data);
    }

    private void OnVatDataStoreChanged(DataStoreChangedEventArgs<Vat> e)
    {
      // Marshals the patch to the UI thread, because data feeds bindings and the event can be
      // published from any thread.
      DispatcherHelper.InvokeOnUI(() => e.CollectionPatch.ApplyToVersionedCollection(data));
    }

    private Task<IReadOnlyList<Vat>> ReloadDataAsync(CancellationToken cancellationToken)
    {
      // Load delegate handed to LoadDataTask, which supplies the cancellation token.
      return vatManager.GetAllAsync(cancellationToken);
    }

    public bool TryGetByCategory(VatCategory category, [NotNullWhen(returnValue: true)] out Vat? vat)
    {
      // Copies the items first, so the search runs over a snapshot taken at this moment.
      var items = data.ToList();
      // When several rates share a category, the first in collection order wins: for items [A with
      // category c, B with category c], c returns A.
      vat = items.FirstOrDefault(i => i.Category == category);
      // False, with vat null, when no item matches or the list is still empty.
      return vat is not null;
    }

    private void Dispose(bool disposing)
    {
      if (!disposedValue)
      {
        if (disposing)
        {
          // Releasing the subscription stops further store patches from reaching this list.
          eventSubscription.Dispose();
        }

        disposedValue = true;
      }
    }

    public void Dispose()
    {
      // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
      Dispose(disposing: true);
      GC.SuppressFinalize(this);
    }
  }
