using System.Collections.Immutable;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Records;

namespace App.RegistrationSync;

/// <summary>
/// The state a Swissbit card holds beside its records: the DIC of the taxpayer the card is used for and, for every
/// cash register, where its certificate, identity and location registration lie, its last receipt number and the
/// registrations not yet answered successfully. Every entry written to the card carries the state after it (see
/// EntryState), so the last entry tells the whole state; a card without any has the empty (offline) state.
/// </summary>
internal sealed class StorageStateResult
{
    public static StorageStateResult Offline { get; } = new(null, ImmutableDictionary<ORPCode, StoredSubject>.Empty);

    public StorageStateResult(DistinguishedNameParts? dic, IImmutableDictionary<ORPCode, StoredSubject> subjects)
    {
        DIC = dic;
        Subjects = subjects ?? throw new ArgumentNullException(nameof(subjects));
    }

    public DistinguishedNameParts? DIC { get; }

    public IImmutableDictionary<ORPCode, StoredSubject> Subjects { get; }

    public StorageStateResult Append(uint address, ReceiptRegistrationRequestRecord record)
    {
        var data = record.Request.Data;
        var receiptNumberId = new ReceiptNumberId((Year)data.CreateDate.Year, (Month)data.CreateDate.Month, data.ReceiptNumber);
        return With(record, subject => subject.WithRequest(StoredRegistration.Create(StoredRegistrationKind.Receipt, address, record)) with { ReceiptNumberId = receiptNumberId });
    }

    public StorageStateResult Append(uint address, LocationRegistrationRequestRecord record)
    {
        var registration = StoredRegistration.Create(StoredRegistrationKind.Location, address, record);
        return With(record, subject => subject.WithRequest(registration) with { Location = registration });
    }

    public StorageStateResult Append(uint address, ReceiptRegistrationResponseRecord record) => AppendResponse(address, record);

    public StorageStateResult Append(uint address, LocationRegistrationResponseRecord record) => AppendResponse(address, record);

    public StorageStateResult Append(uint address, IdentityRecord record) => With(record, subject => subject with { IdentityAddress = address });

    public StorageStateResult Append(uint address, CertificateRecord record) => With(record, subject => subject with { CertificateAddress = address });

    private StorageStateResult With(CashRegisterRecord record, Func<StoredSubject, StoredSubject> change)
    {
        var code = record.GetCashRegisterCode();
        var subject = Subjects.TryGetValue(code, out var stored) ? stored : StoredSubject.Empty;
        // The DIC is taken from the first record that names one; later records keep it.
        return new StorageStateResult(DIC ?? record.GetDIC(), Subjects.SetItem(code, change(subject)));
    }

    /// <summary>
    /// A response names only the UUID of its request, so the subject is the one whose registration sent that request.
    /// A successful response ends the registration; any other one is kept with it until the request is sent again.
    /// </summary>
    private StorageStateResult AppendResponse(uint address, RegistrationResponseRecord record)
    {
        foreach (var (code, subject) in Subjects)
        {
            var registration = subject.UnprocessedRegistrations.FirstOrDefault(r => r.Uuid == record.Request.UUID);
            if (registration is null)
                continue;

            var answered = registration with { ResponseAddress = address };
            var unprocessed = record.Response.IsSuccessful
                ? subject.UnprocessedRegistrations.Remove(registration)
                : subject.UnprocessedRegistrations.Replace(registration, answered);
            var location = subject.Location is { } l && l.Uuid == answered.Uuid ? answered : subject.Location;

            return new StorageStateResult(DIC, Subjects.SetItem(code, subject with { UnprocessedRegistrations = unprocessed, Location = location }));
        }

        throw new InvalidOperationException($"The storage holds no registration request with UUID '{record.Request.UUID}' for this response.");
    }
}

/// <summary>What the card's state holds for one cash register.</summary>
internal sealed record StoredSubject
{
    public static StoredSubject Empty { get; } = new();

    public uint? CertificateAddress { get; init; }

    public uint? IdentityAddress { get; init; }

    /// <summary>The last location registration, answered or not.</summary>
    public StoredRegistration? Location { get; init; }

    public ReceiptNumberId? ReceiptNumberId { get; init; }

    public ImmutableList<StoredRegistration> UnprocessedRegistrations { get; init; } = ImmutableList<StoredRegistration>.Empty;

    /// <summary>The location registration and every registration not yet answered successfully.</summary>
    public IEnumerable<StoredRegistration> GetRegistrations()
        => Location is null ? UnprocessedRegistrations : UnprocessedRegistrations.Contains(Location) ? UnprocessedRegistrations : UnprocessedRegistrations.Prepend(Location);

    /// <summary>A request sent again (same origin UUID) takes the place of the earlier one.</summary>
    internal StoredSubject WithRequest(StoredRegistration registration)
    {
        var earlier = UnprocessedRegistrations.FirstOrDefault(r => r.OriginUuid == registration.OriginUuid);
        return this with
        {
            UnprocessedRegistrations = earlier is null ? UnprocessedRegistrations.Add(registration) : UnprocessedRegistrations.Replace(earlier, registration)
        };
    }
}

internal enum StoredRegistrationKind
{
    Receipt,
    Location,
}

/// <summary>A registration request on the card, and its response when one was written.</summary>
internal sealed record StoredRegistration(StoredRegistrationKind Kind, Guid Uuid, Guid OriginUuid, uint RequestAddress, uint? ResponseAddress)
{
    internal static StoredRegistration Create(StoredRegistrationKind kind, uint address, RegistrationRequestRecord record)
        => new(kind, record.Request.Header.UUID, record.Request.Header.OriginUUID, address, null);
}
