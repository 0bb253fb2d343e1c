/*
 * Event payloads for sign-in, which carries the full AuthResult, and for sign-out, which carries
 * only the id of the token being ended.
 */
namespace CyroRex.mPOS.ApiClient.Models
{
	internal sealed class SignedInEventArgs
	{
		public SignedInEventArgs(AuthResult authResult)
		{
			Result = authResult;
		}

		public AuthResult Result { get; }
	}

	internal sealed class SignedOutEventArgs
	{
		public SignedOutEventArgs(string tokenId)
		{
			TokenId = tokenId;
		}

		public string TokenId { get; }
	}
}
