/*
 * Observable collection of fiscals that exposes a snapshot list, its underlying change source, and
 * an asynchronous call to load the data.
 */
using CyroRex.Portos.Core.Models;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models
{
    public interface IFiscalNotificationAwareCollection : INotifyCollectionChanged
    {
        IReadOnlyList<Fiscal> GetItems();
        INotifyCollectionChanged GetUnderlyingCollection();
        Task EnsureDataLoaded();
    }
}
