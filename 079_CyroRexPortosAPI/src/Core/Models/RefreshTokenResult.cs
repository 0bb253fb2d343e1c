namespace CyroRex.Portos.API.Core.Models
{
    /// <summary>
    /// Specifies the refresh token result model.
    /// </summary>
    public class RefreshTokenResult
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
    }
}
