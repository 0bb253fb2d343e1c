using CyroRex.Portos.Core.Models;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models
{
    /// <summary>
    /// The API's items kept up to date by the server's change notifications.
    /// </summary>
    public interface IUserNotificationAwareCollection : INotifyCollectionChanged
    {
        IReadOnlyList<UserProfile> GetItems();

        INotifyCollectionChanged GetUnderlyingCollection();

        Task EnsureDataLoaded();
    }
}
