/*
 * Returns the TAttr attribute declared on an enum member, throwing InvalidOperationException when
 * the member lacks one.
 */
using System;
using System.Linq;

namespace CyroRex.KrosOmegaClient.Models
{
    internal static class EnumExtensions
    {
        public static TAttr GetAttribute<TAttr>(this Enum value)
        {
            // For a value with no named member, for example an undefined number or a combination
            // of flags, ToString gives no single member name, GetMember returns an empty array and
            // [0] throws IndexOutOfRangeException.
            string valueName = value.ToString();
            Type type = value.GetType();

            var result = type
                .GetMember(valueName)[0]
                .GetCustomAttributes(typeof(TAttr), false)
                .OfType<TAttr>()
                .FirstOrDefault();

            if (result == null)
                throw new InvalidOperationException(string.Format("Enum value {0} of type {1} is missing required {2} attribute.", valueName, type, typeof(TAttr)));

            return result;
        }
    }
}
