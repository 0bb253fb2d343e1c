/*
 * Immutable pair of access and refresh tokens; ToRefreshTokenResult copies AccessToken into the
 * Core model's TokenId.
 */
namespace CyroRex.Portos.API.Models
{
    public class RefreshTokenResult
    {
        public RefreshTokenResult(string token, string refreshToken)
        {
            AccessToken = token;
            RefreshToken = refreshToken;
        }

        public string AccessToken { get; }
        public string RefreshToken { get; }
    }
}
