/*
 * Processing status of a registration record: unprocessed, processed, unfinished or failed.
 */
namespace WellaLio.Core.Data
{
    public enum RegistrationRecordProcessStatus
    {
        Unprocessed = 0,

        Processed = 1,

        Unfinished = 2,

        Failed = 3
    }
}
