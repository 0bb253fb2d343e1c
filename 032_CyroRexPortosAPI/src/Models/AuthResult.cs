/*
 * Holds a user profile together with an access token and a refresh token, all fixed at
 * construction. ModelExtensions maps it to AuthResultDto.
 */
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.API.Models
{
    public class AuthResult
    {
        public AuthResult(UserProfileContext user, string token, string refreshToken)
        {
            User = user;
            AccessToken = token;
            RefreshToken = refreshToken;
        }

        public UserProfileContext User { get; }
        public string AccessToken { get; }
        public string RefreshToken { get; }
    }
}
