using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Net.Http.Headers;

namespace CyroRex.RFC7807.AspNetCore
{
    /// <summary>
    /// Options of the problem details exception handler: which exceptions become which problem
    /// details, the media types the response may take, and a hook that runs before each is written.
    /// </summary>
    public class ProblemDetailsOptions
    {
        public ProblemDetailsOptions()
        {
            ContentTypes = new List<MediaTypeHeaderValue>
            {
                MediaTypeHeaderValue.Parse(ProblemDetailsDefaults.ProblemJsonMediaType),
            };
        }

        public ProblemDetailsMapping Mapping { get; } = new ProblemDetailsMapping();

        /// <summary>
        /// Media types the problem response may be written as; the first one the request accepts is
        /// used, and the first one when it accepts none of them.
        /// </summary>
        public IList<MediaTypeHeaderValue> ContentTypes { get; }

        /// <summary>
        /// Called with the mapped problem details before they are written.
        /// </summary>
        public Action<HttpContext, IProblemDetails, Exception, ILogger> CustomizeProblemDetailsHandler { get; set; }
    }

    public static class ProblemDetailsDefaults
    {
        public const string ProblemJsonMediaType = "application/problem+json";
    }

    /// <summary>
    /// Exception-to-problem-details mappings, tried in the order they were added; the first whose
    /// exception type and predicate match makes the problem details.
    /// </summary>
    public sealed class ProblemDetailsMapping
    {
        private readonly List<Func<Exception, HttpContext, IProblemDetails>> _mappings = new();

        public void Map<TException>(Func<TException, IProblemDetails> factory, Func<TException, HttpContext, bool> predicate = null)
            where TException : Exception
        {
            if (factory == null)
                throw new ArgumentNullException(nameof(factory));

            Map<TException>((exception, _) => factory(exception), predicate);
        }

        public void Map<TException>(Func<TException, HttpContext, IProblemDetails> factory, Func<TException, HttpContext, bool> predicate = null)
            where TException : Exception
        {
            if (factory == null)
                throw new ArgumentNullException(nameof(factory));

            _mappings.Add((exception, httpContext) =>
                exception is TException typed && (predicate == null || predicate(typed, httpContext))
                    ? factory(typed, httpContext)
                    : null);
        }

        public bool TryMap(Exception exception, HttpContext httpContext, out IProblemDetails problemDetails)
        {
            foreach (var mapping in _mappings)
            {
                problemDetails = mapping(exception, httpContext);
                if (problemDetails != null)
                    return true;
            }

            problemDetails = null;
            return false;
        }
    }
}
