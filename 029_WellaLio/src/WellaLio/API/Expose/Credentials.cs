using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Text.Json.Serialization;
using CommunityToolkit.Diagnostics;
using WellaLio;

namespace WellaLio.API.Expose
{
    /// <summary>
    /// Defines authentication credentials which are assigned to the whole Expose account that is used to request WebSocket connection by endpoint clients.
    /// </summary>
    public sealed class Credentials
        : IDeepCloneable<Credentials>, IEquatable<Credentials>
    {
        /// <summary>
        /// Both fields start empty and both setters turn null into an empty string, so UserName and
        /// Password are never null.
        /// </summary>
        private string _userName = string.Empty;
        private string _password = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="Credentials"/> class.
        /// </summary>
        public Credentials()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Credentials"/> class.
        /// </summary>
        /// <param name="credentials">The credentials to clone.</param>
        /// <exception cref="ArgumentNullException">If the credentials are <see langword="null"/>.</exception>
        public Credentials(Credentials credentials)
        {
            // Copies the fields directly. Since strings are immutable, the copy is independent of
            // the source.
            Guard.IsNotNull(credentials);

            _userName = credentials._userName;
            _password = credentials._password;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Credentials"/> class.
        /// </summary>
        /// <param name="userName">The public key.</param>
        /// <param name="password">The private key.</param>
        public Credentials(string? userName = null, string? password = null)
        {
            // Null arguments become empty strings through the setters. With both defaults the
            // result equals one made by the parameterless constructor.
            UserName = userName;
            Password = password;
        }

        /// <summary>
        /// Gets or sets the authentication Login.
        /// </summary>
        /// <value>
        /// The authentication Login defined as a string that is sent to the server.
        /// </value>
        /// <remarks>
        /// <para>
        /// Cannot be <see langword="null"/>. The default value is an empty string.
        /// </para>
        /// </remarks>
        [AllowNull]
        public string UserName
        {
            get => _userName;
            set => _userName = value ?? string.Empty;
        }

        /// <summary>
        /// Gets or sets the authentication Password.
        /// </summary>
        /// <value>
        /// The authentication Password defined as a string that is sent to the server.
        /// </value>
        /// <remarks>
        /// <para>
        /// Cannot be <see langword="null"/>. The default value is an empty string.
        /// </para>
        /// </remarks>
        [AllowNull]
        public string Password
        {
            get => _password;
            set => _password = value ?? string.Empty;
        }

        internal NetworkCredential ToNetworkCredential()
        {
            var networkCredential = new NetworkCredential(UserName, Password);

            return networkCredential;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Hashes both values with ordinal comparison, the same comparison Equals uses, so
            // equal credentials give equal hash codes.
            var hashCode = new HashCode();

            hashCode.Add(UserName, StringComparer.Ordinal);
            hashCode.Add(_password, StringComparer.Ordinal);

            return hashCode.ToHashCode();
        }

        /// <inheritdoc/>
        public override bool Equals(object? obj)
        {
            return Equals(obj as Credentials);
        }

        /// <inheritdoc/>
        public bool Equals(Credentials? other)
        {
            return Equals(this, other);
        }

        /// <inheritdoc/>
        public static bool Equals(Credentials? left, Credentials? right)
        {
            // The same reference counts as equal, and that includes two nulls. A single null is
            // never equal to an instance.
            if (ReferenceEquals(left, right))
            {
                return true;
            }

            if (left is null || right is null)
            {
                return false;
            }

            // The comparison is ordinal and case-sensitive on both values.
            return
                StringComparer.Ordinal.Equals(left.UserName, right.UserName) &&
                StringComparer.Ordinal.Equals(left.Password, right.Password);
        }

        /// <inheritdoc/>
        public Credentials DeepClone()
        {
            return new Credentials(this);
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
