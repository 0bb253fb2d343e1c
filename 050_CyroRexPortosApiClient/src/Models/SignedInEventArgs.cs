using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.Core.Models.Security;
namespace CyroRex.Portos.ApiClient.Models {
  /// <summary>
  /// Signed in event args.
  /// </summary>
  public sealed class SignedInEventArgs {
    /// <summary>
    /// All three values are copied from the AuthResult. A null authResult throws
    /// NullReferenceException.
    /// </summary>
    public SignedInEventArgs(AuthResult authResult) {
      this.User = authResult.User;
      this.TokenId = authResult.TokenId;
      this.RefreshToken = authResult.RefreshToken;
    }

    /// <inheritdoc />
    public SignedInEventArgs(RefreshTokenResult refreshTokenResult) {
      TokenId = refreshTokenResult.TokenId;
      RefreshToken = refreshTokenResult.RefreshToken;
    }

    /// <summary>
    /// User identity.
    /// </summary>
    /// <remarks>
    /// NOTE: Only AuthResult provides this.
    /// </remarks>
    public UserIdentity User { get; }

    /// <summary>
    /// Token ID.
    /// </summary>
    public string TokenId { get; }

    /// <summary>
    /// Refresh token.
    /// </summary>
    public string RefreshToken { get; }
  }
}
