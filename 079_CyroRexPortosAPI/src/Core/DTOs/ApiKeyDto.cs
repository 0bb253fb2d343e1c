using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using CyroRex.Common.Extensions;
using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Extensions;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.API.Core.DTOs
{
    /// <summary>
    /// Specifies the API key DTO.
    /// </summary>
    /// <seealso cref="CyroRex.Portos.Core.DTOs.VersionableObjectDto" />
    public sealed class ApiKeyDto : VersionableObjectDto
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        [Key]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the clientId.
        /// </summary>
        /// <value>
        /// The clientId.
        /// </value>
        public string ClientId { get; set; }

        /// <summary>
        /// Gets or sets the client secret.
        /// </summary>
        /// <value>
        /// The client secret.
        /// </value>
        public string ClientSecret { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is active; otherwise, <c>false</c>.
        /// </value>
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets the created at.
        /// </summary>
        /// <value>
        /// The created at.
        /// </value>
        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        /// <value>
        /// The name of the device.
        /// </value>
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets or sets the permissions.
        /// </summary>
        /// <value>
        /// The permissions.
        /// </value>
        public List<string> Permissions { get; set; }

        /// <summary>
        /// Converts this instance to a model.
        /// </summary>
        /// <returns></returns>
        public ApiKey ToModel()
        {
            // Builds a key without version data, unlike ApiKey.Create, which also copies the
            // version. The permission list is copied, and a null list stays null.
            return new ApiKey(ClientId, ClientSecret)
            {
                CreatedAt = CreatedAt,
                Description = Description,
                DeviceName = DeviceName,
                Id = Id,
                IsActive = IsActive,
                Name = Name,
                Permissions = Permissions?.ToList(),
                UserName = UserName
            };
        }

        /// <summary>
        /// Creates the specified API key.
        /// </summary>
        /// <param name="apiKey">The API key.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">apiKey</exception>
        public static ApiKeyDto Create(ApiKey apiKey)
        {
            // Carries the client secret into the DTO, so the DTO holds the secret as plain text.
            if (apiKey == null) throw new ArgumentNullException(nameof(apiKey));

            var dto = new ApiKeyDto
            {
                ClientId = apiKey.ClientId,
                ClientSecret = apiKey.ClientSecret,
                Id = apiKey.Id,
                IsActive = apiKey.IsActive,
                CreatedAt = apiKey.CreatedAt,
                Name = apiKey.Name,
                Description = apiKey.Description,
                UserName = apiKey.UserName,
                DeviceName = apiKey.DeviceName,
                Permissions = apiKey.Permissions.IfNotNull(x => x.ToList())
            };
            // Version data is copied after the properties so that the DTO reflects the model's
            // current version.
            dto.SetVersionFrom(apiKey);

            return dto;
        }
    }
}
