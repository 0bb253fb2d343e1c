/*
 * Gives license-activation notifications their own type, which carries a ProductLicense payload
 * and passes every other field unchanged to the generic notification base.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Notifications.Client;

public class LicenseActivatedNotification : Notification<ProductLicense>
{
    public LicenseActivatedNotification(string eventName, NotificationSender sender, DateTime createdAt, DateTime? expiresAt,
        string referenceId, ProductLicense payload) 
        : base(eventName, sender, createdAt, expiresAt, referenceId, payload)
    {

    }
}
