/*
 * Sign-in response carrying the issued access token.
 */
namespace CyroRex.Expose.Net.Accounts
{
    public sealed record SignInResultDto
    {
        public string AccessToken { get; init; }
    }
}
