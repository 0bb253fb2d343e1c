/*
 * Client-side result of signing in: the user identity, the token id and the refresh token. Create
 * maps the API's AuthResultDto, building the identity from the DTO's user name and device name.
 */
using System;
using CyroRex.Portos.API.Core.DTOs;
using CyroRex.Portos.Core.Models.Security;
namespace CyroRex.Portos.ApiClient.Models {
  public sealed class AuthResult {
    public AuthResult(UserIdentity user, string tokenId, string refreshToken) {
      User = user;
      TokenId = tokenId;
      RefreshToken = refreshToken;
    }

    public static AuthResult Create(AuthResultDto result) {
      if (result == null) {
        throw new ArgumentNullException(nameof(result));
      }


      // Reads the nested User and Device objects without null checks, so a DTO lacking either
      // throws NullReferenceException. The middle identity argument is always null.
      Func<AuthResultDto, UserIdentity> createUser = resultDto => {
        var userName = resultDto.User.UserName;
        var deviceName = resultDto.User.Device.Name;
        return new UserIdentity(userName, null, deviceName);
      };

      return new AuthResult(createUser(result), result.TokenId, result.RefreshToken);
    }

    public UserIdentity User { get; }
    public string TokenId { get; }
    public string RefreshToken { get; }
  }
}
