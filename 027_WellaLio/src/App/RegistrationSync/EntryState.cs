using Newtonsoft.Json;
using System.Collections.Immutable;
using WellaLio;
using WellaLio.Core.Data;

namespace App.RegistrationSync;

/// <summary>
/// The card's state (<see cref="StorageStateResult"/>) as every entry on the card stores it, in JSON.
/// </summary>
internal sealed class EntryState
{
    [JsonProperty("dic")]
    public string? DIC { get; set; }

    [JsonProperty("subjects")]
    public List<SubjectState> Subjects { get; set; } = new();

    /// <summary>
    /// Throws on a null state. Each subject becomes one SubjectState keyed by its cash register
    /// code. A missing receipt number id leaves all three receipt fields null.
    /// </summary>
    public static EntryState From(StorageStateResult state)
    {
        ArgumentNullException.ThrowIfNull(state);

        return new EntryState
        {
            DIC = state.DIC,
            Subjects = state.Subjects
                .Select(kv => new SubjectState
                {
                    CashRegisterCode = kv.Key,
                    CertificateAddress = kv.Value.CertificateAddress,
                    IdentityAddress = kv.Value.IdentityAddress,
                    Location = RegistrationState.From(kv.Value.Location),
                    ReceiptYear = kv.Value.ReceiptNumberId?.Year,
                    ReceiptMonth = kv.Value.ReceiptNumberId?.Month,
                    ReceiptNumber = kv.Value.ReceiptNumberId?.Number,
                    UnprocessedRegistrations = kv.Value.UnprocessedRegistrations.Select(r => RegistrationState.From(r)!).ToList(),
                })
                .ToList(),
        };
    }

    /// <summary>
    /// A later subject with the same cash register code overwrites an earlier one in the dictionary
    /// instead of throwing.
    /// </summary>
    public StorageStateResult ToStorageState()
    {
        var subjects = ImmutableDictionary.CreateBuilder<ORPCode, StoredSubject>();

        foreach (var subject in Subjects)
        {
            subjects[subject.CashRegisterCode] = new StoredSubject
            {
                CertificateAddress = subject.CertificateAddress,
                IdentityAddress = subject.IdentityAddress,
                Location = subject.Location?.ToStoredRegistration(),
                ReceiptNumberId = subject.ReceiptYear is int year && subject.ReceiptMonth is int month && subject.ReceiptNumber is uint number
                    ? new ReceiptNumberId(year, month, number)
                    : null,
                UnprocessedRegistrations = subject.UnprocessedRegistrations.Select(r => r.ToStoredRegistration()).ToImmutableList(),
            };
        }

        return new StorageStateResult(DIC, subjects.ToImmutable());
    }

    /// <summary>
    /// Property names are the JSON keys already stored in entries on the card. Renaming one makes
    /// Newtonsoft skip the stored value, and the property keeps its default.
    /// </summary>
    internal sealed class SubjectState
    {
        [JsonProperty("code")]
        public string CashRegisterCode { get; set; } = null!;

        [JsonProperty("certificate")]
        public uint? CertificateAddress { get; set; }

        [JsonProperty("identity")]
        public uint? IdentityAddress { get; set; }

        [JsonProperty("location")]
        public RegistrationState? Location { get; set; }

        [JsonProperty("receiptYear")]
        public int? ReceiptYear { get; set; }

        [JsonProperty("receiptMonth")]
        public int? ReceiptMonth { get; set; }

        [JsonProperty("receiptNumber")]
        public uint? ReceiptNumber { get; set; }

        [JsonProperty("unprocessed")]
        public List<RegistrationState> UnprocessedRegistrations { get; set; } = new();
    }

    /// <summary>
    /// RequestAddress is always set. ResponseAddress stays null until a response has been written
    /// to the card.
    /// </summary>
    internal sealed class RegistrationState
    {
        [JsonProperty("kind")]
        public StoredRegistrationKind Kind { get; set; }

        [JsonProperty("uuid")]
        public Guid Uuid { get; set; }

        [JsonProperty("originUuid")]
        public Guid OriginUuid { get; set; }

        [JsonProperty("request")]
        public uint RequestAddress { get; set; }

        [JsonProperty("response")]
        public uint? ResponseAddress { get; set; }

        /// <summary>
        /// Returns null only for a null registration, so a subject without a location serializes
        /// "location" as null.
        /// </summary>
        public static RegistrationState? From(StoredRegistration? registration) => registration is null ? null : new RegistrationState
        {
            Kind = registration.Kind,
            Uuid = registration.Uuid,
            OriginUuid = registration.OriginUuid,
            RequestAddress = registration.RequestAddress,
            ResponseAddress = registration.ResponseAddress,
        };

        public StoredRegistration ToStoredRegistration() => new(Kind, Uuid, OriginUuid, RequestAddress, ResponseAddress);
    }
}
