/*
 * Numeric error categories, from unspecified through authentication, validation, licence and
 * locking.
 */
namespace CyroRex.mPOS.Core
{
   public enum ErrorCodes
   {
      Unspecified = 0, 
      Unauthenticated = 1, 
      Unauthorized = 2, 
      ValidationFailed = 3, 
      LicenceExpired = 4, 
      ResourceLocked = 5, 
   }
}
