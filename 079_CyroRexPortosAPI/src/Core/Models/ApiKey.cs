using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using CyroRex.Portos.API.Core.DTOs;
using CyroRex.Portos.API.Core.Validators;
using CyroRex.Portos.Core.Extensions;
using CyroRex.Portos.Core.Models;
using CyroRex.Validation;

namespace CyroRex.Portos.API.Core.Models
{
    /// <summary>
    /// Specifies an ApiKey model.
    /// </summary>
    /// <seealso cref="CyroRex.Portos.Core.Models.VersionableResource" />
    public sealed class ApiKey : VersionableResource
    {
        /// <summary>
        /// Private, so every instance goes through the public constructor and always gets the
        /// "apiKeys" resource name and the ApiKey validator.
        /// </summary>
        private ApiKey()
            : base("apiKeys", ApiKeyValidator.Instance)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiKey" /> class.
        /// </summary>
        /// <param name="clientId">The client identifier.</param>
        /// <param name="clientSecret">The client secret.</param>
        public ApiKey(string clientId, string clientSecret) : this()
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
        }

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
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        [Key]
        public string Id { get; set; }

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
        /// Updates the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <exception cref="ArgumentNullException">context</exception>
        public void Update(ApiKeyCreateUpdateContext context)
        {
            // Update copies every editable field, including Id, so a context with a null Id clears
            // the key's Id. ClientId, ClientSecret and CreatedAt are never changed by an update.
            if (context == null) throw new ArgumentNullException(nameof(context));

            Id = context.Id;
            IsActive = context.IsActive;
            Name = context.Name;
            Description = context.Description;
            UserName = context.UserName;
            DeviceName = context.DeviceName;
            // The list is assigned by reference, so later changes to the context's list also show
            // up on this key.
            Permissions = context.Permissions;
        }

        /// <summary>
        /// Creates the specified dto.
        /// </summary>
        /// <param name="dto">The dto.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">dto</exception>
        public static ApiKey Create(ApiKeyDto dto)
        {
            // Unlike ApiKeyDto.ToModel, this path also carries over the version through
            // SetVersionFrom.
            if (dto == null) throw new ArgumentNullException(nameof(dto));

            var apiKey = new ApiKey(dto.ClientId, dto.ClientSecret)
            {
                Id = dto.Id,
                IsActive = dto.IsActive,
                CreatedAt = dto.CreatedAt,
                Name = dto.Name,
                Description = dto.Description,
                UserName = dto.UserName,
                DeviceName = dto.DeviceName,
                Permissions = dto.Permissions?.ToList()
            };
            // Version data is set after the properties so that the new resource takes the DTO's
            // version, not a default one.
            apiKey.SetVersionFrom(dto);

            return apiKey;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <returns></returns>
        public override string GetId() => Id;
    }
}
