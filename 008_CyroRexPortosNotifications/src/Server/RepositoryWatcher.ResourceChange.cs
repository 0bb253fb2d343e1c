#nullable disable

using System;
using CyroRex.Data.Storage;

namespace CyroRex.Portos.Notifications.Server
{
    /// <summary>
    /// Immutable description of one changed resource, passed to token filters and callbacks.
    /// </summary>
    internal class ResourceChangeInfo
    {
        internal ResourceChangeInfo(DataStoreChangeAction action, Type resourceType, object resource, object resourceId)
        {
            this.Action = action;
            this.ResourceType = resourceType;
            this.Resource = resource;
            this.ResourceId = resourceId;
        }

        /// <summary>
        /// Gets the action performed.
        /// </summary>
        public DataStoreChangeAction Action { get; }

        /// <summary>
        /// Gets the resource type. This is the <i>type</i> of domain model.
        /// </summary>
        public Type ResourceType { get; }

        /// <summary>
        /// Gets the resource. This is the <i>instance</i> of domain model. Can be null, such as when action is
        /// creating a new instance.
        /// </summary>
        public object Resource { get; }

        /// <summary>
        /// Gets the resource identifier. Can be null.
        /// </summary>
        public object ResourceId { get; }
    }

}
