using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;

namespace WellaLio.API.Authentication;

/// <summary>
/// Options of the API's authentication: whether it is on, which requests pass anonymously, how the
/// scheme of a request is selected and which extra authorization handlers run.
/// </summary>
public class ApiAuthenticationOptions : AuthenticationSchemeOptions
{
    public bool Enabled { get; set; }

    /// <summary>
    /// Requests it passes need no authentication.
    /// </summary>
    public Func<HttpRequest, bool>? AllowAnonymousFilter { get; set; }

    private readonly List<ApiAuthenticationSchemeSelectorDelegate> _selectors = new();
    private readonly List<ApiAuthorizationRequirementHandlerRegistration> _handlers = new();

    public IReadOnlyList<ApiAuthorizationRequirementHandlerRegistration> Handlers => _handlers;

    public void AddAuthenticationSchemeSelector(ApiAuthenticationSchemeSelectorDelegate selector)
    {
        _selectors.Add(selector ?? throw new ArgumentNullException(nameof(selector)));
    }

    /// <summary>
    /// A selector that names a scheme, or null for none.
    /// </summary>
    public void AddAuthenticationSchemeSelector(Func<HttpContext, string?> selector)
    {
        if (selector == null)
            throw new ArgumentNullException(nameof(selector));

        AddAuthenticationSchemeSelector(httpContext => new ApiAuthenticationSchemeSelectorResult(selector(httpContext)));
    }

    /// <summary>
    /// Asks every selector; of those that name a scheme, the one with the highest priority wins,
    /// and of equal priorities the one added last. Null when none names a scheme.
    /// </summary>
    public string? SelectAuthenticationScheme(HttpContext httpContext)
    {
        ApiAuthenticationSchemeSelectorResult? selected = null;

        foreach (var selector in _selectors)
        {
            var result = selector(httpContext);
            if (result?.SchemeName is null)
                continue;

            if (selected is null || result.Priority >= selected.Priority)
                selected = result;
        }

        return selected?.SchemeName;
    }

    public void AddRequirementHandler(HandleRequirementAsync handler, Action<ApiAuthorizationRequirementHandlerRegistration>? configure = null)
    {
        var registration = new ApiAuthorizationRequirementHandlerRegistration(handler ?? throw new ArgumentNullException(nameof(handler)));
        configure?.Invoke(registration);
        _handlers.Add(registration);
    }
}

public sealed class ApiAuthenticationSchemeSelectorResult
{
    /// <summary>
    /// No scheme selected.
    /// </summary>
    public ApiAuthenticationSchemeSelectorResult()
    {
    }

    public ApiAuthenticationSchemeSelectorResult(string? schemeName, int priority = 0)
    {
        SchemeName = schemeName;
        Priority = priority;
    }

    public string? SchemeName { get; }

    public int Priority { get; }
}

public sealed class ApiAuthorizationRequirementHandlerRegistration
{
    internal ApiAuthorizationRequirementHandlerRegistration(HandleRequirementAsync handler)
    {
        Handler = handler;
    }

    public HandleRequirementAsync Handler { get; }

    /// <summary>
    /// The scheme that challenges when this handler fails the requirement.
    /// </summary>
    public string? DefaultSchemeName { get; set; }
}
