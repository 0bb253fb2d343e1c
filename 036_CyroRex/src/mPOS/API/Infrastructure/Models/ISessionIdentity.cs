/*
 * Exposes a read-only authentication type and user name.
 */
namespace CyroRex.mPOS.API.Infrastructure.Models
{
    public interface ISessionIdentity
    {
        string AuthenticationType { get; }

        string UserName { get; }
    }
}
