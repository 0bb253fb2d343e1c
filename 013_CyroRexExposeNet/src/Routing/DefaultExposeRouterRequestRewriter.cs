/*
 * Wraps a caller-supplied action that changes an outgoing request in place; NoRewrite holds a
 * do-nothing action. Two rewriters are equal when their stored delegates compare equal under
 * delegate equality, and the hash is taken from the delegate, keeping hashing consistent with
 * Equals.
 */
using System.Net.Http;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net.Routing;

public class DefaultExposeRouterRequestRewriter :
    IExposeRouterRequestRewriter,
    IEquatable<DefaultExposeRouterRequestRewriter>
{
    public static readonly DefaultExposeRouterRequestRewriter NoRewrite = new DefaultExposeRouterRequestRewriter();

    /// <summary>
    /// Lets subclasses and the NoRewrite instance start from a no-op handler without passing one.
    /// </summary>
    protected DefaultExposeRouterRequestRewriter() : this(_ => { })
    {
    }

    public DefaultExposeRouterRequestRewriter(
        Action<HttpRequestMessage> handler)
    {
        // A null handler is rejected with ArgumentNullException, so Rewrite never has to check for
        // null.
        Guard.IsNotNull(handler);

        Handler = handler;
    }


    private Action<HttpRequestMessage> Handler { get; }


    public void Rewrite(HttpRequestMessage requestMessage)
    {
        Handler(requestMessage);
    }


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
        if (ReferenceEquals(left, right) == true)
        {
            return true;
        }

        if (left is null || right is null)
        {
            return false;
        }

        return left.Handler == right.Handler;
    }
}
