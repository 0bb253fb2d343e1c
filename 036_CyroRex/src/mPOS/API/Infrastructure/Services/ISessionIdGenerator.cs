/*
 * Produces a session id string whose length the caller chooses.
 */
namespace CyroRex.mPOS.API.Infrastructure.Services
{
    public interface ISessionIdGenerator
    {
        string GenerateId(int length);
    }
}
