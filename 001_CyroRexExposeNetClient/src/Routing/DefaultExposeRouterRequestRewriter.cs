/*
 * Applies a caller-supplied action that changes a request message in place; NoRewrite is built
 * with an empty delegate. Equality is delegate equality, so two rewriters are equal only when they
 * wrap equal delegates with the same method and target. Two separately written lambdas that do the
 * same thing are not equal.
 */
using CommunityToolkit.Diagnostics;
using System;
using System.Net.Http;

namespace CyroRex.Expose.Net.Client.Routing;

public class DefaultExposeRouterRequestRewriter : IExposeRouterRequestRewriter, IEquatable<DefaultExposeRouterRequestRewriter>
{
    public static readonly DefaultExposeRouterRequestRewriter NoRewrite = new();

    /// <summary>
    /// This protected constructor lets subclasses start from a do-nothing handler.
    /// </summary>
    protected DefaultExposeRouterRequestRewriter()
        : this(delegate { })
    {
    }

    public DefaultExposeRouterRequestRewriter(Action<HttpRequestMessage> handler)
    {
        Guard.IsNotNull(handler, nameof(handler));
        Handler = handler;
    }

    private Action<HttpRequestMessage> Handler { get; }

    public void Rewrite(HttpRequestMessage requestMessage)
    {
        // The handler changes the message it is given, and nothing is returned.
        Handler(requestMessage);
    }

    #region IEquatable

    public override int GetHashCode()
    {
        return HashCode.Combine(Handler);
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as DefaultExposeRouterRequestRewriter);
    }

    public bool Equals(DefaultExposeRouterRequestRewriter? other)
    {
        return Equals(this, other);
    }

    public static bool Equals(DefaultExposeRouterRequestRewriter? left, DefaultExposeRouterRequestRewriter? right)
    {
        if (ReferenceEquals(left, right)) return true;
        if (left is null || right is null) return false;

        return left.Handler == right.Handler;
    }

    #endregion
}
