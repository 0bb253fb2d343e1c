/*
 * Describes a change to one resource: the action taken, the resource itself and, when the second
 * constructor is used, the user who made the change. User stays null only when the first
 * constructor is used.
 */
using System;

using CyroRex.mPOS.Core.Models.Security;

namespace CyroRex.mPOS.Core.Events
{
    public class ResourceChangedEvent<TResource>
    {
        public ResourceChangedEvent(ResourceChangeAction action, TResource resource)
        {
            if (resource == null)
                throw new ArgumentNullException(nameof(resource));

            this.Action = action;
            this.Resource = resource;
        }

        public ResourceChangedEvent(ResourceChangeAction action, TResource resource, UserInfoIdentity user)
            : this(action, resource)
        {
            // Runs after the chained constructor has checked the resource, and then requires a
            // user as well.
            this.User = user ?? throw new ArgumentNullException(nameof(user));
        }

        public UserInfoIdentity User { get; }
        public ResourceChangeAction Action { get; }
        public TResource Resource { get; }
    }
}
