using WellaLio.Core.Extensions;
using System;

namespace WellaLio.Storage.Indexing.Domain
{
    /// <summary>
    /// Object represents UUID pair. 
    /// First UUID is owner's (this) UUID, second is origin's UUID (eg. the SameAsRequestUUID).
    /// </summary>
    internal sealed class RegistrationRequestUuidOriginUuidPair
    {
        /// <summary>
        /// Values are kept exactly as given. Neither UUID is checked or normalized, and either may
        /// be null.
        /// </summary>
        public RegistrationRequestUuidOriginUuidPair(string uuid, string originUuid)
        {
            UUID = uuid;
            OriginUUID = originUuid;
        }

        public string UUID { get; }

        public string OriginUUID { get; }
    }
}
