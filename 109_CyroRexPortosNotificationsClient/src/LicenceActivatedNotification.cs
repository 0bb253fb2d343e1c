/*
 * Carries a licence-activation notification whose payload is a typed ProductLicence. The
 * constructor passes all six values unchanged to the generic Notification base and adds no state
 * or checks of its own.
 */
using CyroRex.mPOS.Core.Models;
using System;

namespace CyroRex.Portos.Notifications.Client
{
    public class LicenceActivatedNotification
        : Notification<ProductLicence>
    {
        public LicenceActivatedNotification(
            string eventName,
            NotificationSender? sender,
            DateTime createdAt,
            DateTime? expiresAt,
            string? referenceId,
            ProductLicence payload)
            : base(
                eventName,
                sender,
                createdAt,
                expiresAt,
                referenceId,
                payload)
        {
        }
    }
}
