using System;
using System.Text.RegularExpressions;

namespace WellaLio.Core.Helpers
{
    /// <summary>Represents a validation helpers.</summary>
    public static class ValidationHelper
    {
        /// <summary>Determines whether the specified text is Base64 string.</summary>
        public static bool IsBase64(string text)
        {
            if (text == null) return false;
            // A null input returns false rather than throwing.
            return Regex.IsMatch(text, ValidationConstraints.Regex.BASE64);
        }

        /// <summary>Determines whether the specified <paramref name="emailAddress"/> is a valid email address.</summary>
        public static bool IsEmailAddress(string emailAddress)
        {
            if(emailAddress == null) return false;

            var apx = emailAddress.IndexOf('@');
            // Only checks for a single @ with text on both sides; "a@b" passes.
            var isValid = apx > 0 && apx != emailAddress.Length - 1 && apx == emailAddress.LastIndexOf('@');
            return isValid;
        }

        /// <summary>Determines whether the specified <paramref name="hostName"/> is a valid host name.</summary>
        public static bool IsHostName(string hostName)
        {
            // Null or empty input gives Unknown, so it returns false rather than throwing.
            var type = Uri.CheckHostName(hostName);
            return type != UriHostNameType.Unknown;
        }

        /// <summary>Determines whether the specified <paramref name="port"/> is a valid port number.</summary>
        public static bool IsPort(int port)
        {
            // Port 0 is rejected as well as anything above the 16-bit range.
            return port >= 1 && port <= 65535;
        }
    }
}
