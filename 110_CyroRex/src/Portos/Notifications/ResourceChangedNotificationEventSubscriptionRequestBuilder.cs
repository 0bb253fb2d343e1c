/*
 * Fluent builder that collects resource names with the change actions to watch, then produces a
 * resource-changed subscription request. Entries sit in a HashSet, so adding an equal entry again
 * keeps one, with equality decided by the resource type.
 */
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Interfaces;
using System.Collections.Generic;


namespace CyroRex.Portos.Notifications
{
    public sealed class ResourceChangedNotificationEventSubscriptionRequestBuilder
    {
        public ResourceChangedNotificationEventSubscriptionRequestBuilder()
        {
            this.items = new HashSet<ResourceChangedNotificationEventSubscriptionRequestResource>();
        }

        private readonly ISet<ResourceChangedNotificationEventSubscriptionRequestResource> items;

        public ResourceChangedNotificationEventSubscriptionRequestBuilder AddResource(string name, params ResourceChangeAction[] actions)
        {
            var item = new ResourceChangedNotificationEventSubscriptionRequestResource(name, actions);

            this.items.Add(item);

            return this;
        }

        public ResourceChangedNotificationEventSubscriptionRequestBuilder AddAllResources(params ResourceChangeAction[] actions)
        {
            // Adds one entry per name from ResourceNames.GetAll, each sharing the same actions
            // array.
            foreach (var resource in ResourceNames.GetAll())
            {
                this.AddResource(resource, actions);
            }

            return this;
        }

        public ResourceChangedNotificationEventSubscriptionRequest Build()
        {
            // Hands over the builder's own set rather than a copy made here.
            return new ResourceChangedNotificationEventSubscriptionRequest(this.items);
        }
    }
}
