/*
 * Treats server error codes 11000 and 11001 as duplicate-key errors; every other code is not.
 */
namespace CyroRex.Data.MongoDB.Helpers
{
    internal static class MongoExceptionCodeHelper
    {
        public static bool IsDuplicateKeyErrorCode(int code)
        {
            return code == 11000 || code == 11001;
        }
    }
}
