/*
 * Collects flags from comparing a registration response with a stored one. IsIdentical holds only
 * when an entry with the request UUID exists and all six Equal flags are set.
 */
namespace WellaLio.Storage.Indexing.Domain;

internal sealed class RegistrationResponseValidationResult
{
    public bool ExistsWithRequestUUID { get; set; }
    public bool EqualAddress { get; set; }
    public bool EqualBlocksCount { get; set; }
    public bool EqualDate { get; set; }
    public bool EqualORP { get; set; }
    public bool EqualType { get; set; }
    public bool EqualIsProcessed { get; set; }
    public bool IsIdentical => ExistsWithRequestUUID && EqualAddress && EqualBlocksCount && EqualDate && EqualORP && EqualType && EqualIsProcessed;
}
