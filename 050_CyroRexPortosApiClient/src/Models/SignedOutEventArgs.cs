using System;
namespace CyroRex.Portos.ApiClient.Models {
  /// <summary>
  /// Signed out event args.
  /// </summary>
  public sealed class SignedOutEventArgs {
    /// <summary>
    /// A null or empty token ID is rejected, but a whitespace-only one is accepted.
    /// </summary>
    public SignedOutEventArgs(string tokenId) {
      if (string.IsNullOrEmpty(tokenId)) {
        throw new ArgumentException($"'{nameof(tokenId)}' cannot be null or empty", nameof(tokenId));
      }

      TokenId = tokenId;
    }

    /// <summary>
    /// Token ID.
    /// </summary>
    public string TokenId { get; }
  }
}
