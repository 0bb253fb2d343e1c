/*
 * Contract for building a UserProfileContext for a user on a device. Existing profiles are looked
 * up by user name, User or UserProfile plus a device name, and a new one is created from a User
 * and a Device. Every call is asynchronous and cancellable.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Factories
{
    public interface IUserProfileProvider
    {
        Task<UserProfileContext> Get(string userName, string deviceName, CancellationToken cancellationToken);
        Task<UserProfileContext> Get(User user, string deviceName, CancellationToken cancellationToken);
        Task<UserProfileContext> Get(UserProfile user, string deviceName, CancellationToken cancellationToken);
        Task<UserProfileContext> Create(User user, Device device, CancellationToken cancellationToken);
    }
}
