/*
 * Exception for failed authentication that can also carry the name of the authentication scheme
 * involved. The constructors chain so that each one ends in a base Exception constructor, and only
 * the three-argument overload records a scheme. For serialization, GetObjectData writes the scheme
 * under its property name when it is set. The protected constructor reads it back by scanning the
 * stored entries.
 */
using System;

namespace WellaLio.API.Authentication
{
    [System.Serializable]
    public class AuthenticationException 
        : Exception
    {
        public static string DefaultMessage = "Authentication failed.";

        /// <summary>
        /// With no arguments the message is DefaultMessage, as read when the exception is
        /// constructed.
        /// </summary>
        public AuthenticationException() 
            : this(DefaultMessage)
        {
        }

        public AuthenticationException(string message)
            : base(message)
        {
        }

        public AuthenticationException(string message, string authenticationScheme)
            : this(message, authenticationScheme, null)
        {
        }

        public AuthenticationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public AuthenticationException(string message, string authenticationScheme, Exception innerException) 
            : base(message, innerException)
        {
            AuthenticationScheme = authenticationScheme;
        }

        protected AuthenticationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
            : base(info, context)
        {
            var enumerator = info.GetEnumerator();

            while (enumerator.MoveNext())
            {
                var entry = enumerator.Current;

                // An entry with this name exists only if GetObjectData wrote one, so a null scheme
                // stays null after a round trip.
                if (entry.Name == nameof(AuthenticationScheme))
                {
                    AuthenticationScheme = (string)entry.Value;
                }
            }
        }

        public string? AuthenticationScheme { get; }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);

            if (AuthenticationScheme is not null)
            {
                info.AddValue(nameof(AuthenticationScheme), AuthenticationScheme);
            }
        }
    }
}
