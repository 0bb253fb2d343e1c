/*
 * Error codes for GarleLia; the single declared member is Other, with the value -1.
 */
namespace WellaLio.Core.Data
{
    public enum GarleLiaErrorCode
    {
        Other = -1
    }
}
