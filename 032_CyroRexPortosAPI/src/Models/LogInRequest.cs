/*
 * Carries log-in credentials and a token lifetime, both fixed at construction, and credentials
 * must not be null. The IP address stays settable and is null until assigned.
 */
using System;
using System.Net;
using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.API.Factories;

namespace CyroRex.Portos.API.Models
{
    public class LogInRequest
    {
        public LogInRequest(UserCredentials credentials, TimeSpan timeToLive)
        {
            Credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
            TimeToLive = timeToLive;
        }

        public UserCredentials Credentials { get; }
        public TimeSpan TimeToLive { get; }
        public IPAddress IPAddress { get; set; }
    }
}
