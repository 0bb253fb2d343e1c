using CyroRex.Portos.Notifications.AspNetCoreSignalR.Converters;
using Newtonsoft.Json;
using System;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.DTOs
{
    /// <summary>
    /// The custom converter controls the payload's JSON, so this class carries no JsonProperty
    /// attributes.
    /// </summary>
    [JsonConverter(typeof(NotificationPayloadDTOJsonConverter))]
    internal sealed class NotificationPayloadDTO
    {
        /// <summary>
        /// Starts empty: no original value and no provider, so HasValue is false.
        /// </summary>
        public NotificationPayloadDTO() : this(ValueContainer.Empty) { }
        /// <summary>
        /// Create new instance with original value container.
        /// </summary>
        /// <param name="originalValue">Notification payload's original value.</param>
        /// <exception cref="ArgumentNullException"><paramref name="originalValue"/> is null.</exception>
        public NotificationPayloadDTO(ValueContainer originalValue) : this(originalValue, null) { }
        /// <summary>
        /// Create new instance with value provider.
        /// </summary>
        /// <param name="valueProvider">Notification payload's value provider.</param>
        /// <exception cref="ArgumentNullException"><paramref name="valueProvider"/> is null.</exception>
        internal NotificationPayloadDTO(JsonTokenValueProvider valueProvider) : this() => this.ValueProvider = valueProvider ?? throw new ArgumentNullException(nameof(valueProvider));
        /// <exception cref="ArgumentNullException"><paramref name="originalValue"/> is null.</exception>
        private NotificationPayloadDTO(ValueContainer originalValue, JsonTokenValueProvider? valueProvider)
        {
            this.OriginalValueContainer = originalValue ?? throw new ArgumentNullException(nameof(originalValue));
            this.ValueProvider = valueProvider;
        }

        /// <summary>
        /// Gets this notification payload serialized through original serializer.
        /// </summary>
        public ValueContainer OriginalValueContainer { get; }
        /// <summary>
        /// Gets this notification payload token.
        /// </summary>
        public JsonTokenValueProvider? ValueProvider { get; }
        /// <summary>
        /// Gets a value indicating whether this notification payload has value.
        /// </summary>
        public bool HasValue => this.OriginalValueContainer.HasValue || this.ValueProvider != null;

        /// <summary>
        /// Creates instance of <see cref="NotificationPayload"/> from DTO.
        /// </summary>
        /// <returns>Notification payload.</returns>
        internal NotificationPayload ToModel()
        {
            // An original value wins over the provider; the provider is used only when no original
            // value exists, and it may also be null.
            if(this.OriginalValueContainer.HasValue == false)
                return new NotificationPayload((IValueProvider?)this.ValueProvider);
            
            return new NotificationPayload(this.OriginalValueContainer);
        }
        /// <summary>
        /// Creates <see cref="NotificationPayloadDTO"/> from notification payload.
        /// </summary>
        /// <param name="payload">Notificaton payload.</param>
        /// <returns>DTO.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="payload"/> is null.</exception>
        /// <exception cref="InvalidOperationException">Payload contains invalid value provider.</exception>
        internal static NotificationPayloadDTO Create(NotificationPayload payload)
        {
            if (payload is null)
                throw new ArgumentNullException(nameof(payload));

            // Same order as ToModel: an original value is kept as it is and any provider is
            // ignored.
            if (payload.OriginalValueContainer.HasValue)
                return new NotificationPayloadDTO(payload.OriginalValueContainer);

            // A payload with no provider becomes an empty DTO.
            if (payload.ValueProvider is null)
                return new NotificationPayloadDTO();

            // Only a JSON token provider can be written back out; a payload with any other
            // provider ends in the exception below.
            if (payload.ValueProvider is JsonTokenValueProvider valueProvider)
                return new NotificationPayloadDTO(valueProvider);

            throw new InvalidOperationException("Payload contains invalid value provider.");
        }
    }
}
