using CyroRex.Portos.Core.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Notifications
{
    /// <summary>
    /// One resource of a resource-changed subscription: its name and the actions asked for (none means
    /// every action).
    /// </summary>
    public sealed class ResourceChangedNotificationEventSubscriptionRequestResource : IEquatable<ResourceChangedNotificationEventSubscriptionRequestResource>
    {
        public ResourceChangedNotificationEventSubscriptionRequestResource(string name, params ResourceChangeAction[] actions)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Resource name can not be empty.", nameof(name));
            }

            this.Name = name;
            // Actions are deduplicated and sorted, so the same set given in any order gives equal
            // resources and equal hashes. A null array means no actions.
            this.Action = (actions ?? Array.Empty<ResourceChangeAction>()).Distinct().OrderBy(i => i).ToArray();
        }

        public string Name { get; }

        public IReadOnlyCollection<ResourceChangeAction> Action { get; }

        public bool Matches(string resourceName, int action)
        {
            // Names compare ordinal and case-sensitive. An empty action list matches every action.
            return string.Equals(this.Name, resourceName, StringComparison.Ordinal)
                && (this.Action.Count == 0 || this.Action.Contains((ResourceChangeAction)action));
        }

        public override bool Equals(object obj) => this.Equals(obj as ResourceChangedNotificationEventSubscriptionRequestResource);

        public bool Equals(ResourceChangedNotificationEventSubscriptionRequestResource other)
        {
            return other is not null
                && string.Equals(this.Name, other.Name, StringComparison.Ordinal)
                && this.Action.SequenceEqual(other.Action);
        }

        public override int GetHashCode()
        {
            var hash = new HashCode();
            hash.Add(this.Name, StringComparer.Ordinal);
            // Hashes the actions in their sorted order, matching the SequenceEqual in Equals.
            foreach (var action in this.Action)
            {
                hash.Add(action);
            }

            return hash.ToHashCode();
        }
    }
}
