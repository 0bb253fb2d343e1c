/*
 * Factory that returns the shared NullStringLocalizer for every type or base name, so scopes
 * created through it have no effect.
 */
using Microsoft.Extensions.Localization;
using System;

namespace CyroRex.Extensions.Diagnostics.HealthChecks
{
    public sealed class NullStringLocalizerFactory : IStringLocalizerFactory
    {
        public static readonly NullStringLocalizerFactory Instance = new NullStringLocalizerFactory();

        public IStringLocalizer Create(Type resourceSource) => NullStringLocalizer.Instance;

        public IStringLocalizer Create(string baseName, string location) => NullStringLocalizer.Instance;
    }
}
