using System.Security;
using CyroRex.Common;
using CyroRex.Common.Helpers;

namespace CyroRex.Portos.API.Core.Models
{
    /// <summary>
    /// Specifies the UserCredentials model.
    /// </summary>
    public sealed class UserCredentials : Disposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserCredentials" /> class.
        /// </summary>
        public UserCredentials()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserCredentials"/> class.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="deviceName">Name of the device.</param>
        public UserCredentials(
            string userName,
            string password,
            string deviceName
            ) : this(
                userName,
                password != null
                    ? SecureStringHelper.ToSecureString(password)
                    : null,
                deviceName
                )
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserCredentials"/> class.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="deviceName">Name of the device.</param>
        public UserCredentials(
            string userName,
            SecureString password,
            string deviceName
            )
        {
            // Takes ownership of the SecureString. Disposing these credentials disposes the
            // password that was passed in.
            UserName = userName;
            Password = password;
            DeviceName = deviceName;
        }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public SecureString Password { get; set; }

        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        /// <value>
        /// The name of the device.
        /// </value>
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <returns></returns>
        public string GetPassword()
        {
            // Returns a plain managed copy of the password, which stays in memory outside the
            // SecureString until it is collected.
            return (Password == null)
                ? null
                : SecureStringHelper.ToString(this.Password);
        }

        /// <summary>
        /// Sets the password.
        /// </summary>
        /// <param name="password">The password.</param>
        public void SetPassword(string password)
        {
            // Replaces Password without disposing the previous SecureString. A null argument
            // clears the password.
            Password = password != null
                ? SecureStringHelper.ToSecureString(password)
                : null;
        }

        /// <summary>
        /// Creates the specified user name.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="deviceName">Name of the device.</param>
        /// <returns></returns>
        public static UserCredentials Create(
            string userName,
            string password,
            string deviceName)
        {
            return new UserCredentials(userName, password, deviceName);
        }

        /// <summary>
        /// Only the password holds a disposable resource. The names are plain strings and need no
        /// cleanup.
        /// </summary>
        protected override void DisposeManaged()
        {
            this.Password?.Dispose();
        }
    }
}
