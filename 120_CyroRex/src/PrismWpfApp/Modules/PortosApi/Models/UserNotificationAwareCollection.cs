/*
 * Keeps a UI-bindable list of active user profiles in step with the data store. The constructor
 * wires three paths: the inner ObservableCollection re-raises its changes through
 * CollectionChanged, LoadDataTask appends fetched profiles when its value arrives, and the
 * aggregator subscription applies store patches on the UI thread. EnsureDataLoaded starts a load,
 * and Dispose ends the store subscription.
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

internal sealed class UserNotificationAwareCollection : IUserNotificationAwareCollection
  {
    /// <summary>
    /// Set by the first Dispose call, so any later call does nothing.
    /// </summary>
    private bool disposedValue;
    private readonly ObservableCollection<UserProfile> data;
    /// <summary>
    /// Token from the aggregator subscription; disposing it is the only cleanup Dispose performs.
    /// </summary>
    private readonly IDisposable eventSubscription;
    private readonly IUserManager userManager;

    public event NotifyCollectionChangedEventHandler? CollectionChanged;

    public UserNotificationAwareCollection(IUserManager userManager, IEventAggregator eventAggregator)
    {
      this.userManager = userManager ?? throw new ArgumentNullException(nameof(userManager));

      data = new ObservableCollection<UserProfile>();
      data.CollectionChanged += OnDataCollectionChanged;

      LoadDataTask = new NotificationTask<IReadOnlyList<UserProfile>>(ReloadDataAsync);
      LoadDataTask.ValueLoaded += OnDataLoaded;

      eventSubscription = eventAggregator.GetEvent<DataStoreChangedEvent<UserProfile>>().Subscribe(OnUserDataStoreChanged);
    }

    private NotificationTask<IReadOnlyList<UserProfile>> LoadDataTask { get; }

    /// <summary>
    /// Wraps the live collection rather than copying it, so callers see later changes but cannot
    /// modify the list through this view.
    /// </summary>
    public IReadOnlyList<UserProfile> GetItems() => new ReadOnlyCollection<UserProfile>(data);

    public INotifyCollectionChanged GetUnderlyingCollection() => data;

    private void OnDataCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
      // The sender passed on is the inner ObservableCollection, not this object.
      CollectionChanged?.Invoke(sender, e);
    }

    private void OnDataLoaded(object? sender, IReadOnlyList<UserProfile> data)
    {
      // Appends the loaded profiles after any items already held rather than replacing them.
      this.data.AddRange(data);
    }

    private void OnUserDataStoreChanged(DataStoreChangedEventArgs<UserProfile> e)
    {
      // The patch goes through DispatcherHelper.InvokeOnUI so the bound collection is changed from
      // the UI thread, whatever thread published the event.
      DispatcherHelper.InvokeOnUI(() => e.CollectionPatch.ApplyToVersionedCollection(data));
    }

    /// <summary>
    /// Load delegate given to LoadDataTask; it asks the manager for active users and passes the
    /// task's cancellation token through.
    /// </summary>
    private Task<IReadOnlyList<UserProfile>> ReloadDataAsync(CancellationToken cancellationToken)
    {
      return userManager.GetAllActiveAsync(cancellationToken);
    }

    public Task EnsureDataLoaded()
    {
      // Loaded profiles reach the list through the ValueLoaded handler wired in the constructor;
      // the returned task only signals completion.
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
      // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
      Dispose(disposing: true);
      GC.SuppressFinalize(this);
    }
  }
