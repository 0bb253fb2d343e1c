using System;
using System.Net;
using CyroRex.mPOS.Core.Resources;


namespace CyroRex.mPOS.API.Infrastructure.Models
{
    /// <summary>
    /// Represents a session refresh token.
    /// </summary>
    public class SessionRefreshToken
    {
        /// <summary>
        /// Gets the token value.
        /// </summary>
        public string Value { get; }

        /// <summary>
        /// Gets the <see cref="DateTime"/> of the token creation.
        /// </summary>
        public DateTime CreatedAt { get;  }

        /// <summary>
        /// Gets the <see cref="DateTime"/> of the token expiration.
        /// </summary>
        public DateTime ExpiresAt { get;  }

        /// <summary>
        /// Gets the <see cref="IPAddress"/> that creates this token.
        /// </summary>
        public IPAddress IPAddress { get;  }

        /// <summary>
        /// Gets a value indicating if the current token is valid.
        /// </summary>
        public bool IsValid() => IsValid(DateTime.UtcNow);

        /// <summary>
        /// Gets a value indicating if the current token is valid for specified date.
        /// </summary>
        /// <param name="now">
        /// The <see cref="DateTime"/> with the desired test date. 
        /// </param>
        public bool IsValid(DateTime now) => now.ToUniversalTime() <= ExpiresAt.ToUniversalTime();

        /// <summary>
        /// Gets a value indicating if the current token is valid for specified <paramref name="ipAddress"/>.
        /// </summary>
        public bool IsValid(IPAddress ipAddress) => IsValid() && (IPAddress == null || IPAddress.Equals(ipAddress));

        /// <summary>
        /// Creates a <see cref="SessionRefreshToken"/> instance.
        /// </summary>
        /// <param name="token">
        /// The token value.
        /// </param>
        /// <param name="createdAt">
        /// The <see cref="DateTime"/> when this token is created.
        /// </param>
        /// <param name="expiresAt">
        /// The <see cref="DateTime"/> when this token will expire.
        /// </param>
        /// <param name="ipAddress">
        /// The <see cref="IPAddress"/> used to validate the token when refreshing.
        /// </param>
        /// <exception cref="ArgumentException">
        /// <paramref name="token"/> is empty or <see langword="null" />.
        /// </exception>
        public SessionRefreshToken(string token, DateTime createdAt, DateTime expiresAt, IPAddress ipAddress)
        {
            if (string.IsNullOrEmpty(token))
            {
                // An empty string is rejected as well as null.
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(token));
            }

            Value = token;
            CreatedAt = createdAt;
            ExpiresAt = expiresAt;
            // A null address is allowed here and means the token is not bound to any address.
            IPAddress = ipAddress;
        }
    }
}
