using CyroRex.mPOS.Core.Models.Security;
using Newtonsoft.Json;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.DTOs
{
    /// <summary>
    /// A null DTO means the system sender, so only non-system senders appear on the wire.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class NotificationSenderDTO
    {
        /// <summary>
        /// Null values are left out on write, and a missing key is read back as null,
        /// so a sender with a null connection id or user keeps its own round trip.
        /// </summary>
        [JsonProperty(PropertyName = "c", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? ConnectionId { get; set; }

        [JsonProperty(PropertyName = "u", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public NotificationSenderUserIdentityDTO? User { get; set; }

        /// <summary>
        /// Creates data transfer object from <paramref name="sender"/>.
        /// </summary>
        /// <param name="sender">Notification sender.</param>
        /// <returns>Data transfer object.</returns>
        public static NotificationSenderDTO? Create(NotificationSender? sender)
        {
            if (sender is null || sender.IsSystem)
                return null; // system does not require transfer object.

            // A sender without a user keeps a null user and does not get an empty identity.
            NotificationSenderUserIdentityDTO? userDTO = sender.User != null ? new NotificationSenderUserIdentityDTO(sender.User) : null;

            return new NotificationSenderDTO
            {
                ConnectionId = sender.ConnectionId,
                User = userDTO
            };
        }
        /// <summary>
        /// Creates <see cref="NotificationSender"/> from transfer object.
        /// </summary>
        /// <param name="senderDTO">Transfer object.</param>
        /// <returns>Notification sender.</returns>
        internal static NotificationSender CreateNoticationSender(NotificationSenderDTO? senderDTO)
        {
            // Mirrors Create: the absence of a DTO stands for the system sender.
            if (senderDTO is null)
                return NotificationSender.System;

            UserIdentity? user = senderDTO.User?.ToUserIdentity();

            return new NotificationSender(senderDTO.ConnectionId, user);
        }

        internal NotificationSender ToNotificationSender()
        {
            UserIdentity? user = this.User?.ToUserIdentity();

            return new NotificationSender(this.ConnectionId, user);
        }
    }
}
