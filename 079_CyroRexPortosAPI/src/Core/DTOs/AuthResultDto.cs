using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.API.Core.DTOs
{
    /// <summary>
    /// Specifies authentication result DTO.
    /// </summary>
    public class AuthResultDto
    {
        /// <summary>
        /// Gets or sets the token identifier.
        /// </summary>
        /// <value>
        /// The token identifier.
        /// </value>
        public string TokenId { get; set; }

        /// <summary>
        /// Gets or sets the refresh token.
        /// </summary>
        /// <value>
        /// The refresh token.
        /// </value>
        public string RefreshToken { get; set; }

        /// <summary>
        /// Gets or sets the user profile.
        /// </summary>
        /// <value>
        /// The user profile.
        /// </value>
        public UserProfileContextDto User { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AuthResultDto"/> class.
        /// </summary>
        public AuthResultDto()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AuthResultDto"/> class.
        /// </summary>
        /// <param name="tokenId">The token identifier.</param>
        /// <param name="refreshToken">The refresh token.</param>
        /// <param name="userProfile">The user profile.</param>
        public AuthResultDto(
            string tokenId,
            string refreshToken,
            UserProfileContextDto userProfile
            )
        {
            // These fields are taken as given. Null tokens or a null profile are not rejected
            // here.
            this.TokenId = tokenId;
            this.RefreshToken = refreshToken;
            this.User = userProfile;
        }

        /// <summary>
        /// Creates an authentication result dto instance.
        /// </summary>
        /// <param name="tokenId">The token identifier.</param>
        /// <param name="refreshToken">The refresh token.</param>
        /// <param name="userProfile">The user profile.</param>
        /// <returns></returns>
        public static AuthResultDto Create(string tokenId, string refreshToken, UserProfileContext userProfile)
        {
            // The profile is changed to its DTO form before the result is built. What a null
            // profile gives depends on UserProfileContextDto.Create.
            var userProfileDto = UserProfileContextDto.Create(userProfile);
            return new AuthResultDto(tokenId, refreshToken, userProfileDto);
        }
    }
}
