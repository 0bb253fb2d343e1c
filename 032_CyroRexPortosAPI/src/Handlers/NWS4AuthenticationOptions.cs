/*
 * Options for an NWS4 scheme: RequestTimeWindow defaults to 300 seconds, and Realm stays null
 * until it is set.
 */
using Microsoft.AspNetCore.Authentication;
using System;

namespace CyroRex.Portos.API.Handlers
{
    public class NWS4AuthenticationOptions : AuthenticationSchemeOptions
    {
        public TimeSpan RequestTimeWindow { get; set; }
        public string Realm { get; set; }

        public NWS4AuthenticationOptions()
        {
            RequestTimeWindow = TimeSpan.FromSeconds(300);
        }
    }
}
