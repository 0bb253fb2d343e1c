/*
 * Holds a request UUID together with its origin UUID, as two strings fixed at construction.
 */
namespace Commands
{
    internal sealed class UuidPair
    {
        readonly string uuid;
        readonly string originUuid;

        public UuidPair(string uuid, string originUuid)
        {
            this.uuid = uuid;
            this.originUuid = originUuid;
        }

        public string UUID => uuid;

        public string OriginUUID => originUuid;
    }
}
