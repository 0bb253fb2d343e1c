/*
 * Converts an order endpoint between the model and a DTO keyed by Name. It copies the name, active
 * flag, address, type and string settings, plus the version held by VersionableObjectDto.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class OrderEndpointDto : VersionableObjectDto
    {
        [Key]
        public string Name { get; set; }

        public bool IsActive { get; set; }

        public string Address { get; set; }

        public string Type { get; set; }

        public Dictionary<string, string> Settings { get; set; }

        #region To model methods

        public OrderEndpoint ToModel()
        {
            // A missing dictionary becomes an empty Settings object, so this method never gives
            // the model a null Settings. Create, by contrast, keeps a null when the model has
            // none.
            var settings = Settings is null ? new Models.Settings() : new Models.Settings(Settings);

            var orderEndpoint = new OrderEndpoint
            {
                IsActive = IsActive,
                Name = Name,
                Address = Address,
                Type = Type,
                Settings = settings
            };

            // The initializer sets no version, so this call is what carries the DTO's version over
            // to the model.
            orderEndpoint.SetVersionFrom(this);

            return orderEndpoint;
        }

        #endregion

        #region Create methods
        public static OrderEndpointDto Create(OrderEndpoint orderEndpoint)
        {
            if (orderEndpoint is null)
                throw new System.ArgumentNullException(nameof(orderEndpoint));

            var version = orderEndpoint.GetVersion();

            var settings = orderEndpoint.Settings?.ToDictionary();

            var dto = new OrderEndpointDto
            {
                IsActive = orderEndpoint.IsActive,
                Name = orderEndpoint.Name,
                Address = orderEndpoint.Address,
                Type = orderEndpoint.Type,
                Settings = settings
            };

            dto.SetVersion(version);

            return dto;
        }

        #endregion
    }
}
