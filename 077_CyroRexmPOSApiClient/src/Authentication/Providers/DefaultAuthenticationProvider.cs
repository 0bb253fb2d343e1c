/*
 * Keeps the latest sign-in result from a PortosClient's Auth events and adds its token as the
 * X-Access-Token header to each request it authenticates. Before any sign-in, or after a matching
 * sign-out, Authenticate throws InvalidOperationException.
 */
using System;
using CyroRex.mPOS.ApiClient.Models;

namespace CyroRex.mPOS.ApiClient.Authentication.Providers
{
    class DefaultAuthenticationProvider : IAuthenticationProvider
    {
        public const string XAccessTokenKeyName = "X-Access-Token";

        AuthResult authResult;

        public DefaultAuthenticationProvider(PortosClient client)
        {
            if (client == null) {
                throw new ArgumentNullException(nameof(client));
            }

            client.Auth.SignedIn += ApiClient_OnLogin;
            client.Auth.SignedOut += ApiClient_OnLogout;
        }

        public void Authenticate(System.Net.Http.HttpRequestMessage request)
        {
            // Copied to a local so the null check and the header read the same value.
            var result = this.authResult;
            if (result == null) {
                throw new InvalidOperationException("User is not autenticated.");
            }

            request.Headers.Add(XAccessTokenKeyName, result.TokenId);
        }

        void ApiClient_OnLogin(SignedInEventArgs args)
        {
            authResult = args.Result;
        }

        void ApiClient_OnLogout(SignedOutEventArgs args)
        {
            // Matching by token means a sign-out for an older token leaves a newer session in
            // place.
            if (authResult?.TokenId == args.TokenId) {
                authResult = null;
            }
        }
    }
}
