/*
 * Immutable record of a sign-in: the user identity, the access token id and the refresh token.
 */
using CyroRex.mPOS.Core.Models.Security;
using System;
using CyroRex.Portos.API.Core.DTOs;

namespace CyroRex.mPOS.ApiClient.Models
{
	internal sealed class AuthResult
	{
		public AuthResult(UserIdentity user, string tokenId, string refreshToken)
		{
			User = user;
			TokenId = tokenId;
			RefreshToken = refreshToken;
		}

		public UserIdentity User { get; }
		public string TokenId { get; }
		public string RefreshToken { get; }

		public static AuthResult Create(AuthResultDto result)
		{
			if (result == null) {
				throw new ArgumentNullException(nameof(result));
			}

			// The identity is built from the DTO's user name and the name of the user's device.
			return new AuthResult(new UserIdentity(result.User.UserName, result.User.Device.Name), result.TokenId, result.RefreshToken);
		}
	}
}
