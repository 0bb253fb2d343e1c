/*
 * Holds the most recent LocalizedHealthCheckResult and renders its description on demand. A base
 * string localizer is created once, from a resource type or a base name and location. BeginScope
 * can swap in an override localizer from the same factory until its handle is disposed. Report
 * replaces the stored result and raises CurrentHealthChanged, and GetCurrentHealth converts the
 * stored result using whichever localizer is active at read time.
 */
using System;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Localization;

namespace CyroRex.Extensions.Diagnostics.HealthChecks
{
    public class LocalizedHealthCheckReporter : ILocalizedHealthCheckReporter
    {
        private readonly IStringLocalizerFactory _stringLocalizerFactory;
        /// <summary>
        /// Holds the scope override; it is null when no scope is active.
        /// </summary>
        private IStringLocalizer? _currentStringLocalizer;
        private readonly IStringLocalizer _stringLocalizer;
        /// <summary>
        /// Starts as Healthy with no description or exception, so a read before any report yields
        /// Healthy.
        /// </summary>
        private LocalizedHealthCheckResult _currentHealth = LocalizedHealthCheckResult.Healthy();

        public virtual event EventHandler? CurrentHealthChanged;

        public LocalizedHealthCheckReporter(string resourceBaseName, string? resourceLocation, IStringLocalizerFactory stringLocalizerFactory)
        {
            _stringLocalizer = stringLocalizerFactory.Create(resourceBaseName, resourceLocation);
            _stringLocalizerFactory = stringLocalizerFactory;
        }

        public LocalizedHealthCheckReporter(Type resourceType, IStringLocalizerFactory stringLocalizerFactory)
        {
            _stringLocalizer = stringLocalizerFactory.Create(resourceType);
            _stringLocalizerFactory = stringLocalizerFactory;
        }

        /// <summary>
        /// Prefers the scope override; otherwise falls back to the localizer created at
        /// construction.
        /// </summary>
        protected virtual IStringLocalizer StringLocalizer => _currentStringLocalizer ?? _stringLocalizer;

        protected LocalizedHealthCheckReporter(IStringLocalizer stringLocalizer, IStringLocalizerFactory stringLocalizerFactory)
        {
            _stringLocalizer = stringLocalizer;
            _stringLocalizerFactory = stringLocalizerFactory;
        }

        public virtual void Report(LocalizedHealthCheckResult result)
        {
            // Only the last report is kept, and handlers run after the new value is stored, so
            // they see it through GetCurrentHealth.
            _currentHealth = result;
            CurrentHealthChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Rendering happens on each read, so the scope active at read time decides the text, not
        /// the one active when the result was reported.
        /// </summary>
        public virtual HealthCheckResult GetCurrentHealth() => _currentHealth.ToHealthCheckResult(StringLocalizer);

        public IDisposable BeginScope(string resourceBaseName, string? resourceLocation) => BeginScope(_stringLocalizerFactory.Create(resourceBaseName, resourceLocation));

        public IDisposable BeginScope(Type resourceType) => BeginScope(_stringLocalizerFactory.Create(resourceType));

        protected IDisposable BeginScope(IStringLocalizer stringLocalizer)
        {
            _currentStringLocalizer = stringLocalizer;
            // Disposal sets the override back to null, so reads return to the constructor's
            // localizer, not to any earlier scope's localizer.
            return new ActionDisposable(() => _currentStringLocalizer = null);
        }
    }

    /// <summary>
    /// Uses typeof(T) as the resource type for the base localizer.
    /// </summary>
    public class LocalizedHealthCheckReporter<T> : LocalizedHealthCheckReporter, ILocalizedHealthCheckReporter<T>
    {
        public LocalizedHealthCheckReporter(IStringLocalizerFactory stringLocalizerFactory)
            : base(typeof(T), stringLocalizerFactory)
        {
        }
    }
}
