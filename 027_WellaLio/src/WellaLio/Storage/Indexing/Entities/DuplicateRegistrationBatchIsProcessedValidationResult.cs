/*
 * Plain holder for a request UUID, an origin UUID and an optional response id, with no logic of
 * its own.
 */
#nullable enable

namespace WellaLio.Storage.Indexing.Entities
{
    internal sealed class DuplicateRegistrationBatchIsProcessedValidationResult
    {
        public string RequestUUID { get; set; }

        public string OriginUUID { get; set; }

        public int? ResponseId { get; set; }

        public DuplicateRegistrationBatchIsProcessedValidationResult()
        {
        }
    }
}
