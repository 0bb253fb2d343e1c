using System.Collections.Generic;
using CyroRex.Data.DomainModel;
using CyroRex.Portos.API.Core.DTOs;
using CyroRex.Portos.API.Core.Validators;
using CyroRex.Portos.Core.Models;
using CyroRex.Validation;

namespace CyroRex.Portos.API.Core.Models
{
    /// <summary>
    /// Specifies an ApiKey CreateUpdate context model.
    /// </summary>
    /// <seealso cref="CyroRex.Data.DomainModel.ValidationObject" />
    public sealed class ApiKeyCreateUpdateContext : ValidationObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApiKeyCreateUpdateContext"/> class.
        /// </summary>
        public ApiKeyCreateUpdateContext() : base(ApiKeyCreateUpdateContextValidator.Instance)
        {
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is active; otherwise, <c>false</c>.
        /// </value>
        public bool IsActive { get; set; }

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
    }
}
