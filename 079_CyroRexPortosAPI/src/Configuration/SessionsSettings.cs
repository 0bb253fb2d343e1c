/*
 * Session lifetimes and token material: sessions live 12 hours and refresh tokens 24 hours unless
 * configured otherwise; Salt and Secret have no default.
 */
using System;

namespace CyroRex.Portos.API.Configuration
{
    public sealed class SessionsSettings
    {
        public TimeSpan TimeToLive { get; set; } = TimeSpan.FromHours(12);

        public TimeSpan? RefreshTokenTimeToLive { get; set; } = TimeSpan.FromHours(24);

        public string Salt { get; set; }

        public string Secret { get; set; }
    }
}
