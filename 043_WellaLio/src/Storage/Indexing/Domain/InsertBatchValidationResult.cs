/*
 * Bundles the validation outcome of one insert batch with one result per entry kind: backup,
 * certificate, identity and unknown entries share the generic per-entry result type, while
 * registration entries use their own type.
 */
namespace WellaLio.Storage.Indexing.Domain;

/// <summary>
/// Values are fixed at construction and exposed read-only, and only code in this assembly can
/// create an instance.
/// </summary>
internal sealed class InsertBatchValidationResult
{
    internal InsertBatchValidationResult(InsertBatchEntryValidationResult<BackupEntry> backup, InsertBatchEntryValidationResult<CertificateEntry> certificate, InsertBatchEntryValidationResult<IdentityEntry> identity, InsertBatchRegistrationEntryValidationResult registration, InsertBatchEntryValidationResult<UnknownEntry> unknown)
    {
        Backup = backup;
        Certificate = certificate;
        Identity = identity;
        Registration = registration;
        Unknown = unknown;
    }

    public InsertBatchEntryValidationResult<BackupEntry> Backup { get; }

    public InsertBatchEntryValidationResult<CertificateEntry> Certificate { get; }

    public InsertBatchEntryValidationResult<IdentityEntry> Identity { get; }

    public InsertBatchRegistrationEntryValidationResult Registration { get; }

    public InsertBatchEntryValidationResult<UnknownEntry> Unknown { get; }
}
