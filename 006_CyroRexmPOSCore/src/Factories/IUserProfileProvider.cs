/*
 * Contract that yields a UserProfileContext for a user on a device: looked up by user name or User
 * object with a device name, or created from a User and a Device.
 */
using CyroRex.mPOS.Core.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Factories
{
    public interface IUserProfileProvider
    {
        Task<UserProfileContext> Get(string userName, string deviceName, CancellationToken cancellationToken);
        Task<UserProfileContext> Get(User user, string deviceName, CancellationToken cancellationToken);
        Task<UserProfileContext> Create(User user, Device device, CancellationToken cancellationToken);
    }
}
