/*
 * Describes a versioned order endpoint resource keyed by Name, with a type, an address, an active
 * flag and settings. It is checked by one static OrderEndpointValidator shared by all instances.
 * DeepClone returns a new endpoint with its own Settings copy built from the current one. The
 * IOrderEndpoint view exposes the same settings as read-only.
 */
using System.ComponentModel.DataAnnotations;
using CyroRex.Data;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Validators;

namespace CyroRex.Portos.Core.Models
{
    public sealed class OrderEndpoint : VersionableResource, IOrderEndpoint, IDeepCloneable<OrderEndpoint>
    {
        public OrderEndpoint() : base("orderEndpoints", validator)
        {
        }

        public bool IsActive { get; set; }

        [Key]
        public string Name { get; set; } = default!;

        public string? Address { get; set; }

        public string Type { get; set; } = default!;

        public Settings? Settings { get; set; }

        IReadOnlySettings? IOrderEndpoint.Settings => Settings;

        /// <summary>
        /// The name also serves as the resource id.
        /// </summary>
        public override string GetId() => Name;

        public OrderEndpoint DeepClone()
        {
            Settings settings = new Settings(Settings!);

            return new OrderEndpoint
            {
                IsActive = IsActive,
                Name = Name,
                Type = Type,
                Address = Address,
                Settings = settings
            };
        }

        object IDeepCloneable.DeepClone() => DeepClone();

        private readonly static OrderEndpointValidator validator = new OrderEndpointValidator();
    }
}
