/*
 * Maps API result models to Core DTO and model types. Both methods throw ArgumentNullException on
 * a null source.
 */
using System;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.Portos.API.Core.DTOs;
using CyroRex.Portos.API.Core.Models;

namespace CyroRex.Portos.API.Models
{
    internal static class ModelExtensions
    {
        public static AuthResultDto ToAuthResultDto(this AuthResult self)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));

            // The user profile is converted first and then passed into the DTO with both tokens.
            var userProfileContextDto = UserProfileContextDto.Create(self.User);
            return new AuthResultDto(self.AccessToken, self.RefreshToken, userProfileContextDto);
        }

        /// <summary>
        /// The Models and Core.Models namespaces both define RefreshTokenResult, which is why the
        /// names are qualified. AccessToken becomes TokenId.
        /// </summary>
        public static Core.Models.RefreshTokenResult ToRefreshTokenResult(this Models.RefreshTokenResult self)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));

            return new Core.Models.RefreshTokenResult
            {
                TokenId = self.AccessToken,
                RefreshToken = self.RefreshToken
            };
        }
    }
}
