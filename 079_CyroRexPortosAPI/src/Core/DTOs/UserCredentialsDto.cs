using System;
using CyroRex.Common.Extensions;
using CyroRex.Common.Helpers;
using CyroRex.Data.DomainModel;
using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.API.Core.Validators;

namespace CyroRex.Portos.API.Core.DTOs
{
    /// <summary>
    /// Specifies the UserCredentials DTO.
    /// </summary>
    public sealed class UserCredentialsDto : ValidationObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserCredentialsDto"/> class.
        /// </summary>
        public UserCredentialsDto() : base(UserCredentialsDtoValidator.Instance)
        {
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
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        /// <value>
        /// The name of the device.
        /// </value>
        public string DeviceName { get; set; }

        /// <summary>
        /// Creates from model.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">credentials</exception>
        public static UserCredentialsDto Create(UserCredentials credentials)
        {
            // Turns the secure password back into a plain string for transport. A null password
            // stays null.
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var password = credentials
                .Password
                .IfNotNull(SecureStringHelper.ToString);

            return new UserCredentialsDto
            {
                UserName = credentials.UserName,
                Password = password,
                DeviceName = credentials.DeviceName
            };
        }

        /// <summary>
        /// Converts this instance to a model.
        /// </summary>
        /// <returns></returns>
        public UserCredentials ToModel() 
            => new UserCredentials(UserName, Password, DeviceName);
    }
}
