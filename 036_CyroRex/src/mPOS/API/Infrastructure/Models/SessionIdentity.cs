using System;
using CyroRex.mPOS.Core;
using CyroRex.mPOS.Core.Helpers;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.Common.Extensions;


namespace CyroRex.mPOS.API.Infrastructure.Models
{
    /// <summary>
    ///     Represents the main authentication identity used by sessions.
    /// </summary>
    public sealed class SessionIdentity : ISessionIdentity
    {
        #region Static Read-Only Fields

        /// <summary>
        ///     Gets the anonymous identity.
        /// </summary>
        public static SessionIdentity Anonymous { get; } = new SessionIdentity();

        #endregion

        #region Constructors

        /// <summary>
        /// Used only by Anonymous and the public constructor. The anonymous instance has every
        /// property null.
        /// </summary>
        private SessionIdentity()
        {
        }

        /// <summary>
        ///     Creates a <see cref="SessionIdentity" /> instance.
        /// </summary>
        /// <param name="userName">
        ///     The user account name.
        /// </param>
        /// <param name="deviceName">
        ///     The device name where user authenticated.
        /// </param>
        /// <param name="envName">
        ///     The device environment name.
        /// </param>
        /// <param name="authenticationType">
        ///     The authentication type.
        /// </param>
        public SessionIdentity(string userName, string deviceName, string envName, string authenticationType)
            : this()
        {
            // No argument is checked, so any of these may be null.
            UserName = userName;
            DeviceName = deviceName;
            EnvName = envName;
            AuthenticationType = authenticationType;
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the authenticated user name.
        /// </summary>
        public string UserName { get; }

        /// <summary>
        ///     Gets the device name.
        /// </summary>
        public string DeviceName { get; }

        /// <summary>
        ///     Gets the device environment name.
        /// </summary>
        public string EnvName { get; }

        /// <summary>
        ///     Gets the type of authentication that is used.
        /// </summary>
        public string AuthenticationType { get; }

        #endregion

        #region Instance Methods

        /// <summary>
        ///     Gets the <see cref="Envs" /> derived from <see cref="EnvName" /> property.
        /// </summary>
        /// <returns>
        ///     The <see cref="Envs" />; or <see cref="Envs.None" /> if the
        ///     <see cref="EnvName" /> is <see langword="null"/> or not valid
        ///     environment name.
        /// </returns>
        public Envs GetEnvironments()
        {
            Envs env = default;

            string name = EnvName;

            if (!string.IsNullOrEmpty(name))
            {
                // Only non-empty names are looked up. Null and "" both give Envs.None without a
                // lookup.
                env = EnvsHelper.GetEnvironmentOrDefault(name);
            }

            return env;
        }

        /// <summary>
        ///     Gets a value indicating whether this session belongs to desired environment.
        /// </summary>
        /// <param name="desiredEnvironments">
        ///     The environment(s) desired.
        /// </param>
        public bool IsInEnvironment(Envs desiredEnvironments)
        {
            Envs env = GetEnvironments();
            // HasFlag(None) is always true, so an identity with no environment or an unknown one
            // counts as being in every environment.
            return desiredEnvironments.HasFlag(env);
        }

        /// <summary>
        ///     Gets a value indicating whether the current session belongs to sale environment.
        /// </summary>
        /// <returns>
        ///     Returns <see langword="true"/> if this session is for
        ///     <see cref="Envs.Pos"/> or <see cref="Envs.Shop"/> environment;
        ///     otherwise <see langword="false"/>.
        /// </returns>
        public bool IsInSaleEnvironment()
        {
            // Pos and Shop are combined, so either one alone is enough to match.
            return IsInEnvironment(Envs.CashRegister | Envs.PDA);
        }
        #endregion

        #region Static Methods

        /// <summary>
        ///     Creates a new <see cref="SessionIdentity" /> from specified <paramref name="principal" />.
        /// </summary>
        /// <param name="principal">
        ///     The authenticated <see cref="PortosPrincipal" />.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <para>
        ///         <paramref name="principal" /> is <see langword="null"/>.
        ///     </para>
        /// </exception>
        /// <returns>A new <see cref="SessionIdentity"/>.</returns>
        public static SessionIdentity Create(PortosPrincipal principal)
        {
            if (principal == null)
            {
                throw new ArgumentNullException(nameof(principal));
            }

            return Create(principal.GetIdentity());
        }

        /// <summary>
        ///     Creates a new <see cref="SessionIdentity" /> from specified <paramref name="identity" />.
        /// </summary>
        /// <param name="identity">
        ///     The authenticated identity.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <para>
        ///         <paramref name="identity" /> is <see langword="null"/>.
        ///     </para>
        /// </exception>
        /// <returns>A new <see cref="SessionIdentity"/>.</returns>
        public static SessionIdentity Create(IPortosIdentity identity)
        {
            if (identity == null)
            {
                throw new ArgumentNullException(nameof(identity));
            }

            // An unauthenticated identity is rejected here, before any values are copied.
            identity.RequireAuthentication();

            return new SessionIdentity(identity.UserName, identity.DeviceName, identity.DeviceEnvironmentName, identity.AuthenticationType);
        }

        #endregion

        #region Object Members

        /// <summary>
        ///     Gets a value indicating whether this instance is equal to specified <paramref name="obj" />.
        /// </summary>
        /// <param name="obj">
        ///     The <see cref="object" /> to compare with the current instance.
        /// </param>
        /// <returns>
        ///     <c>True</c> if this equals to <paramref name="obj" />, <c>False</c> otherwise.
        /// </returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as SessionIdentity);
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is equal to specified <paramref name="other" />.
        /// </summary>
        /// <param name="other">
        ///     The <see cref="SessionIdentity" /> to compare with the current instance.
        /// </param>
        /// <returns>
        ///     True if this equals to <paramref name="other" />, False otherwise.
        /// </returns>
        public bool Equals(SessionIdentity other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Ordinal comparison of all four fields. Two identities whose fields are all null,
            // such as Anonymous and a new one built from nulls, are equal.
            return other != null && UserName == other.UserName && DeviceName == other.DeviceName &&
                   EnvName == other.EnvName && AuthenticationType == other.AuthenticationType;
        }

        /// <summary>
        ///     Indicates whether two <see cref="SessionIdentity" /> are equal.
        /// </summary>
        /// <param name="a">
        ///     The first instance.
        /// </param>
        /// <param name="b">
        ///     The second instance.
        /// </param>
        /// <returns>
        ///     True if both instances have the same values, False otherwise.
        /// </returns>
        public static bool operator ==(SessionIdentity a, SessionIdentity b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // Uses "is null" rather than "==", which would call this operator again and never end.
            if (a is null || b is null)
            {
                return false;
            }

            return a.Equals(b);
        }

        /// <summary>
        ///     Indicates whether two <see cref="SessionIdentity" /> are not equal.
        /// </summary>
        /// <param name="a">
        ///     The first instance.
        /// </param>
        /// <param name="b">
        ///     The second instance.
        /// </param>
        /// <returns>
        ///     True if both instances have different values, False otherwise.
        /// </returns>
        public static bool operator !=(SessionIdentity a, SessionIdentity b)
        {
            return !(a == b);
        }

        /// <summary>
        ///     Gets the hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                // FNV-1a style mixing: start from the offset basis and multiply by the FNV prime
                // before each field. unchecked lets the products wrap around.
                int hash = -2128831035;
                hash *= 16777619;
                // A null field contributes the default int, so nulls still hash the same as in
                // Equals.
                hash ^= UserName.IfNotNull(i => i.GetHashCode());
                hash *= 16777619;
                hash ^= DeviceName.IfNotNull(i => i.GetHashCode());
                hash *= 16777619;
                hash ^= EnvName.IfNotNull(i => i.GetHashCode());
                hash *= 16777619;
                hash ^= AuthenticationType.IfNotNull(i => i.GetHashCode());
                return hash;
            }
        }

        #endregion
    }
}
