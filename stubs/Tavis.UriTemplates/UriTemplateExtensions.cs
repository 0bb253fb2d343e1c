// Stand-in for the unserved package Tavis.UriTemplates: only the members this project calls.
using System.Collections.Generic;

namespace Tavis.UriTemplates
{
    public static class UriTemplateExtensions
    {
        public static UriTemplate AddParameter(this UriTemplate template, string name, object value)
        {
            template.SetParameter(name, value);
            return template;
        }

        /// <summary>Sets a variable for each public property of <paramref name="parametersObject"/>.</summary>
        public static UriTemplate AddParameters(this UriTemplate template, object parametersObject)
        {
            if (parametersObject != null)
            {
                foreach (var property in parametersObject.GetType().GetProperties())
                {
                    template.SetParameter(property.Name, property.GetValue(parametersObject, null));
                }
            }

            return template;
        }

        public static UriTemplate AddParameters(this UriTemplate template, IDictionary<string, object> parameters)
        {
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    template.SetParameter(parameter.Key, parameter.Value);
                }
            }

            return template;
        }
    }
}
