/*
 * Filter criteria for API key queries: public key, owning user and search text, each wrapped in
 * Optional.
 */
using CyroRex.Settings;
using System;

namespace CyroRex.Expose.Net.ApiKeys
{
    public sealed record ApiKeyFilterDto
    {
        public Optional<string> PublicKey { get; init; }

        public Optional<Guid> UserId { get; init; }

        public Optional<string> Search { get; init; }
    }
}
