using System;

using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Exceptions
{
    /// <summary>
    /// Object that is being calculated can't be fetched completely, because it is locked.
    /// </summary>
    /// <seealso cref="Exception" />
    public class ResourceLockedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceLockedException"/> class.
        /// </summary>
        /// <param name="model">Model that is being locked.</param>
        public ResourceLockedException(IModel model)
            : this(model.GetId(), model.GetType())
        {
            
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceLockedException"/> class.
        /// </summary>
        /// <param name="modelId">Calculation model identifier.</param>
        /// <param name="modelType">Type of the model.</param>
        public ResourceLockedException(object modelId, Type modelType)
            : this(modelId, modelType, CreateMessage(modelType, modelId))
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceLockedException"/> class.
        /// </summary>
        /// <param name="modelId">Calculation model identifier.</param>
        /// <param name="modelType">Type of the model.</param>
        /// <param name="innerException">The inner exception.</param>
        public ResourceLockedException(object modelId, Type modelType, Exception innerException)
            : this(modelId, modelType, CreateMessage(modelType, modelId), innerException)
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceLockedException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ResourceLockedException(object modelId, Type modelType, string message)
            : base(message)
        {
            // The id and the type are both required, so a handler can always tell which resource
            // was locked.
            this.ResourceId = modelId ?? throw new ArgumentNullException(nameof(modelId));
            // The type is stored next to the id because ids of different models may look the same.
            this.ResourceType = modelType ?? throw new ArgumentNullException(nameof(modelType));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceLockedException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The inner exception.</param>
        public ResourceLockedException(object modelId, Type modelType, string message, Exception innerException)
            : base(message, innerException)
        {
            // This applies the same rule as the constructor without an inner exception: both the
            // id and the type must be non-null.
            this.ResourceId = modelId ?? throw new ArgumentNullException(nameof(modelId));
            this.ResourceType = modelType ?? throw new ArgumentNullException(nameof(modelType));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceLockedException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The inner exception.</param>
        public ResourceLockedException(string message, Exception innerException)
            : base(message, innerException) { }

        /// <summary>
        /// Gets the locked resource identifier.
        /// </summary>
        /// <value>The locked resource identifier.</value>
        public object ResourceId { get; }

        /// <summary>
        /// Gets the locked resource type.
        /// </summary>
        /// <value>The locked resource type.</value>
        public Type ResourceType { get; }

        /// <summary>
        /// The message lists the type first and then the id, and this order must match the
        /// placeholders in the resource format string.
        /// </summary>
        private static string CreateMessage(Type resourceType, object resourceId)
        {
            return Messages.ResourceLockedExceptionFormat.FormatWith(resourceType, resourceId);
        }
    }
}
