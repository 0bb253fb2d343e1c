/*
 * Holds the license verification states and the string names of notification events, nested by
 * area so callers write NotificationEventNames.Portos.License.Activated.
 */
namespace CyroRex.Portos.Core.Interfaces
{
  public enum LicenseVerificationState
  {
    Unverified = 0,
    Verified = 1,
    Failed = 2,
    VerificationFailed = 3
  }

  public static class NotificationEventNames
  {
    public static class Portos
    {
      public static class License
      {
        public const string Activated = "portos.licence.activated";
      }
      
      public static class Resources
      {
        public const string Changed = "portos.resources.changed";
      }
    }
  }
}
