using System;
using System.Reflection;
using Tavis.UriTemplates;


namespace CyroRex.mPOS.API.Infrastructure.Helpers
{
    /// <summary>
    /// Fills URI template placeholders from the public properties of each object passed in, matched
    /// by property name.
    /// </summary>
    public static class UriHelper
    {
        /// <summary>
        ///     Creates an URL with placeholder values.
        /// </summary>
        /// <param name="url">
        ///     The URL pattern.
        /// </param>
        /// <param name="parameters">
        ///     The parameter values.
        /// </param>
        /// <returns>A new URL.</returns>
        public static string CreateUrl(string url, params object[] parameters) =>
            CreateUri(url, parameters).ToString();

        /// <summary>
        ///     Creates an URL with placeholder values.
        /// </summary>
        /// <param name="url">
        ///     The URL pattern.
        /// </param>
        /// <param name="parameters">
        ///     The parameter values.
        /// </param>
        /// <returns>A new <see cref="Uri"/>.</returns>
        public static Uri CreateUri(string url, params object[] parameters) =>
            new Uri(SubstituteParams(url, parameters), UriKind.RelativeOrAbsolute);

        private static string SubstituteParams(string href, params object[] parameters)
        {
            var template = new UriTemplate(href);

            foreach (var param in parameters)
            {
                // A null entry in parameters throws NullReferenceException here. A later object's
                // property overrides an earlier one with the same name.
                foreach (var property in param.GetType().GetProperties())
                {
                    var key = property.Name;
                    // Null property values pass null, which the template treats as an undefined
                    // variable when resolving.
                    var value = property.GetValue(param, null)?.ToString();

                    template.SetParameter(key, value);
                }
            }

            return template.Resolve();
        }
    }
}
