/*
 * Produces a blank OrderEndpoint for new entries: an empty name, type "Generic", inactive, and a
 * fresh empty Settings object, so each endpoint gets its own instance.
 */
using System;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Business.Models.Synchronization;

namespace CyroRex.Portos.Link.Modules.Plus.Factories
{
    internal sealed class OrderEndpointFactory : IFactory<OrderEndpoint>
    {
        public OrderEndpoint Create()
        {
            return new OrderEndpoint
            {
                Name = "",
                Type = "Generic",
                IsActive = false,
                Settings = new CyroRex.Portos.Core.Models.Settings()
            };
        }
    }
}
