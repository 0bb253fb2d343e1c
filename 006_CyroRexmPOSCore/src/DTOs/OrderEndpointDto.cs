/*
 * Converts order endpoints between the OrderEndpoint model and a flat DTO keyed by Name, carrying
 * version data in both directions. ToModel sets every property on a new model between BeginInit
 * and EndInit and wraps the settings dictionary in OrderEndpointSettings. Create does the reverse:
 * it reads the model's version, turns the settings back into a plain dictionary and stamps the
 * version onto the new DTO.
 */
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CyroRex.mPOS.Core.DTOs
{
    public class OrderEndpointDto : VersionableObjectDto
    {
        [Key]
        public string Name { get; set; }

        public bool IsActive { get; set; }

        public string Address { get; set; }

        public string Type { get; set; }

        public Dictionary<string, string> Settings { get; set; }

        public OrderEndpoint ToModel()
        {
            // A null Settings dictionary stays null instead of becoming an empty settings object,
            // so an endpoint without settings keeps that state through a round trip.
            var settings = Settings.IfNotNull(d => new OrderEndpointSettings(d));
            var result = new OrderEndpoint();
            result.BeginInit();
            result.IsActive = IsActive;
            result.Name = Name;
            result.Address = Address;
            result.Type = Type;
            result.Settings = settings;
            // The version is copied inside the init bracket, before EndInit, along with the other
            // properties.
            result.SetVersionFrom(this);
            result.EndInit();
            return result;
        }

        public static OrderEndpointDto Create(OrderEndpoint orderEndpoint)
        {
            if (orderEndpoint is null)
                throw new ArgumentNullException(nameof(orderEndpoint));

            // Create reads the version first and applies it with SetVersion once the DTO exists,
            // whereas PaymentTypeDto and PluDto copy it with SetVersionFrom straight from the
            // model.
            var version = orderEndpoint.GetVersion();
            var settings =
                orderEndpoint.Settings is null
                    ? null
                    : orderEndpoint.Settings.ToDictionary();
            var result = new OrderEndpointDto
            {
                IsActive = orderEndpoint.IsActive,
                Name = orderEndpoint.Name,
                Address = orderEndpoint.Address,
                Type = orderEndpoint.Type,
                Settings = settings
            };

            result.SetVersion(version);
            return result;
        }
    }
}
