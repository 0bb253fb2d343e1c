/*
 * Issues refresh and access tokens, and reads a session id back out of an access token.
 */
using CyroRex.mPOS.API.Infrastructure.Models;

namespace CyroRex.mPOS.API.Infrastructure.Authentication.JWT
{
    public interface ITokenManager
    {
        /// <summary>
        /// Callers that omit size get 32.
        /// </summary>
        string IssueRefreshToken(int size = 32);

        string IssueAccessToken(Session session);

        string ParseSessionId(string accessToken);
    }
}
