using System;
using System.Reflection;
using Tavis.UriTemplates;

namespace CyroRex.Portos.API.Core.Helpers
{
    /// <summary>
    /// Specifies the URI helper class.
    /// </summary>
    public static class UriHelper
    {
        /// <summary>
        /// Creates the URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public static string CreateUrl(string url, params object[] parameters)
            => CreateUri(url, parameters).ToString();

        /// <summary>
        /// Creates the URI.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public static Uri CreateUri(string url, params object[] parameters)
            => new Uri(
                SubstituteParams(url, parameters),
                UriKind.RelativeOrAbsolute
                );

        /// <summary>
        /// Substitutes url query parameters.
        /// </summary>
        /// <param name="href">The href.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        private static string SubstituteParams(string href, params object[] parameters)
        {
            // Every public instance property of each parameter object becomes a template variable
            // named exactly like the property.
            var template = new UriTemplate(href, false, false);

            foreach (var source in parameters)
            {
                // A null element in parameters throws here. When the same property name appears on
                // several objects, the later object wins.
                var properties = source.GetType().GetProperties();
                foreach (var property in properties)
                {
                    var name = property.Name;
                    // A null property value is passed on as a null parameter.
                    var value = property.GetValue(source, null)?.ToString();
                    template.SetParameter(name, value);
                }
            }

            return template.Resolve();
        }
    }
}
