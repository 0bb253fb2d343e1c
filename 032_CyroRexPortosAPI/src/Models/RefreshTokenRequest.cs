/*
 * Mutable input for refreshing tokens: the current token pair, the requested lifetime and the
 * caller's IP address.
 */
using System;
using System.Net;

namespace CyroRex.Portos.API.Models
{
    public class RefreshTokenRequest
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public TimeSpan TimeToLive { get; set; }
        public IPAddress IPAddress { get; set; }
    }
}
