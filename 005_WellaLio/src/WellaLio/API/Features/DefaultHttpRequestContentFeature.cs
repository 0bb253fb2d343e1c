/*
 * Wraps an already-read request body string as a feature; the constructor rejects null, so Content
 * is never null.
 */
using System;

namespace WellaLio.API.Features
{
    /// <summary>
    /// A default implementation of <see cref="IHttpRequestContentFeature"/>.
    /// </summary>
    public sealed class DefaultHttpRequestContentFeature : IHttpRequestContentFeature
    {
        public DefaultHttpRequestContentFeature(string content)
        {
            Content = content ?? throw new ArgumentNullException(nameof(content));
        }

        public string Content { get; }
    }
}
