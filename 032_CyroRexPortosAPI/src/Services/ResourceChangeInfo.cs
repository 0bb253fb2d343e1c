using System;
using CyroRex.Data;
using CyroRex.Data.Storage;

namespace CyroRex.Portos.API.Services
{
    /// <summary>
    /// Represents resource change notification.
    /// </summary>
    public class ResourceChangeInfo
    {
        /// <summary>
        /// ResourceId stays untyped here; the generic variant casts it to string.
        /// </summary>
        internal ResourceChangeInfo(DataStoreChangeAction action, Type resourceType, object resource, object resourceId)
        {
            Action = action;
            ResourceType = resourceType;
            Resource = resource;
            ResourceId = resourceId;
        }

        /// <summary>
        /// Gets the change action.
        /// </summary>
        public DataStoreChangeAction Action { get; }

        /// <summary>
        /// Gets the type of changed resource.
        /// </summary>
        public Type ResourceType { get; }

        /// <summary>
        /// Gets the changed resource.
        /// </summary>
        public object Resource { get; }

        /// <summary>
        /// Gets the changed resource identifier.
        /// </summary>
        public object ResourceId { get; }
    }


    /// <summary>
    /// Represents resource change notification.
    /// </summary>
    public class ResourceChangeInfo<TModel> where TModel : IModel<string>
    {
        internal ResourceChangeInfo(DataStoreChangeAction action, Type resourceType, TModel resource, string resourceId)
        {
            Action = action;
            ResourceType = resourceType;
            Resource = resource;
            ResourceId = resourceId;
        }
        
        /// <summary>
        /// Gets the change action.
        /// </summary>
        public DataStoreChangeAction Action { get; }

        /// <summary>
        /// Gets the type of changed resource.
        /// </summary>
        public Type ResourceType { get; }

        /// <summary>
        /// Gets the changed resource.
        /// </summary>
        public TModel Resource { get; }

        /// <summary>
        /// Gets the changed resource identifier.
        /// </summary>
        public string ResourceId { get; }

        /// <summary>
        /// Converts an untyped notification into the typed form for TModel.
        /// </summary>
        internal static ResourceChangeInfo<TModel> Create(ResourceChangeInfo changeInfo)
        {
            if (changeInfo == null) throw new ArgumentNullException(nameof(changeInfo));
            // The type must match TModel exactly; a subtype or base type is rejected even when the
            // cast would succeed.
            if (changeInfo.ResourceType != typeof(TModel)) throw new ArgumentException("Resource type mismatch.", nameof(changeInfo));

            // Resource must be a TModel or null, and ResourceId must be a string or null,
            // otherwise the casts throw InvalidCastException.
            return new ResourceChangeInfo<TModel>(changeInfo.Action, changeInfo.ResourceType, (TModel)changeInfo.Resource, (string)changeInfo.ResourceId);
        }
    }
}
