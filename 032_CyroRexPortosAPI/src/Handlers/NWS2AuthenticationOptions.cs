/*
 * Options for the NWS2 handler: RequestMaxAge sets the replay and clock-skew window and defaults
 * to 300 seconds, and Realm fills the challenge header.
 */
using Microsoft.AspNetCore.Authentication;
using System;

namespace CyroRex.Portos.API.Handlers
{
    public class NWS2AuthenticationOptions : AuthenticationSchemeOptions
    {
        public TimeSpan RequestMaxAge { get; set; }
        public string Realm { get; set; }

        public NWS2AuthenticationOptions()
        {
            RequestMaxAge = TimeSpan.FromSeconds(300);
        }
    }
}
