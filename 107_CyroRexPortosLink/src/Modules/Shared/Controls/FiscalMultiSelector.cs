/*
 * Keeps a list of selectable options in step with a shared, change-notifying collection of Fiscal
 * items. The constructor subscribes to the collection's CollectionChanged event. The handler then
 * adds an option for each new item, built from the item, its Name and its IsActive flag, and
 * removes options for removed items. Dispose unsubscribes, so an instance stops reacting to the
 * collection only after disposal. The mock satisfies the same interface, and its three members
 * throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using CyroRex.Collections.Extensions;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Shared.Controls;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models;

namespace CyroRex.Portos.Link.Modules.Shared.Controls
{
    /// <summary>
    /// MultiSelector zdielany medzi viacerymi uspesnostiami.
    /// </summary>
    public sealed class FiscalMultiSelector : MultiSelector<Fiscal>, IFiscalMultiSelector, IDisposable
    {
        private readonly IFiscalNotificationAwareCollection notificationAwareCollection;
        private bool disposedValue;

        public FiscalMultiSelector(IFiscalNotificationAwareCollection notificationAwareCollection)
        {
            this.notificationAwareCollection = notificationAwareCollection ?? throw new ArgumentNullException(nameof(notificationAwareCollection));
            // Subscribing here ties this selector to the collection's lifetime until Dispose
            // removes the handler.
            notificationAwareCollection.CollectionChanged += OnFiscalCollectionChanged;
        }

        private void OnFiscalCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.TryGetNewItems<Fiscal>(out var newItems))
            {
                var newOptions = from i in newItems
                                 select new SelectOption<Fiscal>(i, i.Name, null, true, i.IsActive);

                Options.AddRange(newOptions);
            }

            if (e.TryGetOldItems<Fiscal>(out var removedItems))
            {
                // Removed items are matched by Name, not by reference, so every option whose value
                // has the same name is dropped. The outer ToArray lets Options change while the
                // loop runs.
                foreach (var opt in Options.ToArray().Where(opt => removedItems.Any(f => f.Name == opt.Value.Name)).ToArray())
                {
                    Options.Remove(opt);
                }
            }

        }

        public System.Threading.Tasks.Task EnsureDataLoaded() => notificationAwareCollection.EnsureDataLoaded();

        /// <summary>
        /// The base is disposed first. The disposedValue flag makes repeated calls unsubscribe only
        /// once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (!disposedValue)
            {
                if (disposing)
                {
                    notificationAwareCollection.CollectionChanged -= OnFiscalCollectionChanged;
                }
                disposedValue = true;
            }
        }
    }

    public sealed class FiscalMultiSelectorMock : MultiSelectorMock, IFiscalMultiSelector
    {
        public System.Threading.Tasks.Task EnsureDataLoaded() => throw new NotSupportedException();

        IReadOnlyList<Fiscal> IMultiSelector<Fiscal>.GetSelectedItems() => throw new NotSupportedException();

        INotifyCollectionChanged IMultiSelector<Fiscal>.Options => throw new NotSupportedException();
    }
}
