/*
 * Notification whose payload is an activated product licence; every constructor path insists the
 * event name is exactly "portos.licence.activated" (ordinal, case-sensitive) and throws
 * ArgumentException otherwise.
 */
namespace CyroRex.mPOS.Core.Interfaces
{
    public sealed class LicenceActivatedNotificationRequest : NotificationRequestBase<Models.ProductLicence>
    {
        public LicenceActivatedNotificationRequest(Models.ProductLicence licence)
            : this("portos.licence.activated", licence)
        {
        }

        public LicenceActivatedNotificationRequest(string eventName, Models.ProductLicence licence)
            : base(eventName, licence)
        {
            RequireEventName("portos.licence.activated");
        }
    }
}
