using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Primitives;
using System;
using System.Threading;

namespace Microsoft.Extensions.Options;

/// <summary>
/// Source of change tokens for options which are dependant on another options.
/// </summary>
/// <typeparam name="TDependantOptions">Type of options on which the target options depend.</typeparam>
/// <typeparam name="TOptions">Type of the target options.</typeparam>
internal class DependantOptionsChangeTokenSource<TDependantOptions, TOptions> :
    IOptionsChangeTokenSource<TOptions>, IDisposable
{
    private readonly IOptionsMonitor<TDependantOptions> optionsMonitor;
    private readonly IDisposable changeTokenRegistration;
    private ConfigurationReloadToken changeToken;

    /// <summary>
    /// Creates an instance of the <see cref="DependantOptionsChangeTokenSource{TDependantOptions, TOptions}"/>.
    /// </summary>
    /// <param name="name">Optional name of the target options when creating named options or <c>null</c> to
    /// create default options.</param>
    /// <param name="optionsMonitor"><see cref="IOptionsMonitor{TOptions}"/> for options the target options depend upon.</param>
    public DependantOptionsChangeTokenSource(string? name, IOptionsMonitor<TDependantOptions> optionsMonitor)
    {
        // A null name maps to the default options name, so the monitor for TOptions matches this
        // source against the unnamed instance.
        Name = name ?? Options.DefaultName;

        this.optionsMonitor = optionsMonitor ?? throw new ArgumentNullException(nameof(optionsMonitor));

        changeToken = new ConfigurationReloadToken();

        // Subscribing in the constructor means every change to the depended-upon options from now
        // on replaces and fires the current token until Dispose.
        changeTokenRegistration = this.optionsMonitor.OnChange(OnChange);
    }

    /// <summary>
    /// Gets the name of the target options.
    /// </summary>
    public string? Name { get; }

    /// <summary>
    /// Gets an <see cref="IChangeToken"/> for the options currently registered.
    /// </summary>
    /// <returns>The <see cref="IChangeToken"/> token.</returns>
    public IChangeToken GetChangeToken() => changeToken;

    private void OnChange(TDependantOptions options) => RaiseChanged();

    private void RaiseChanged()
    {
        // The new token is swapped in before the old one fires, so a listener that calls
        // GetChangeToken from its callback receives a fresh, unfired token and can re-register.
        var previousToken = Interlocked.Exchange(
            ref changeToken, new ConfigurationReloadToken());
        // Firing the previous token makes the options monitor for TOptions drop its cached value
        // and rebuild it, which re-runs the dependent post-configure action.
        previousToken.OnReload();
    }

    public void Dispose()
    {
        // Only the change subscription is released; a token already handed out stays valid but
        // will no longer fire.
        changeTokenRegistration.Dispose();
    }
}
