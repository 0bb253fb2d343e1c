using System.Text;
using App.RegistrationSync;
using App.Transport;
using LicenseVerification;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace App.Device;

/// <summary>
/// The JSON entry a Swissbit card stores for one record (see ModelBase and the record entries): the record kind
/// under "t", the record under "d" and the card's state after it under "s", in UTF-8.
/// </summary>
internal readonly struct ParsedRecord
{
    private const string KindKey = "t";

    private static readonly IReadOnlyDictionary<ParameterKind, Type> PayloadTypes = new Dictionary<ParameterKind, Type>
    {
        [ParameterKind.Print] = typeof(PrintRecordEntry),
        [ParameterKind.ReceiptRegistrationRequest] = typeof(ReceiptRegistrationRequestRecordEntry),
        [ParameterKind.ReceiptRegistrationResponse] = typeof(ReceiptRegistrationResponseRecordEntry),
        [ParameterKind.LocationRegistrationRequest] = typeof(LocationRegistrationAdapter),
        [ParameterKind.LocationRegistrationResponse] = typeof(LocationRegistrationResponseRecordEntry),
        [ParameterKind.Identity] = typeof(IdentityRecordAdapter),
        [ParameterKind.Certificate] = typeof(CertificateRecordEntry),
        [ParameterKind.ExternalCommunication] = typeof(ExternalCommunicationRecordEntry),
    };

    private readonly JObject payload;

    private ParsedRecord(ParameterKind kind, JObject payload)
    {
        Kind = kind;
        this.payload = payload;
    }

    public enum ParameterKind
    {
        Print,
        ReceiptRegistrationRequest,
        ReceiptRegistrationResponse,
        LocationRegistrationRequest,
        LocationRegistrationResponse,
        Identity,
        Certificate,
        ExternalCommunication,
    }

    public ParameterKind Kind { get; }

    /// <summary>Reads the entry as the given entry type.</summary>
    public T ToKasaParameter<T>() where T : ModelBase
        => payload.ToObject<T>() ?? throw new FormatException($"The entry holds no {typeof(T).Name}.");

    /// <summary>
    /// Reads the entry as <paramref name="payloadType"/>, or as the entry type of its kind when none is given.
    /// </summary>
    public ModelBase GetPayload(JsonSerializer? serializer, Type? payloadType)
        => (ModelBase?)payload.ToObject(payloadType ?? PayloadTypes[Kind], serializer ?? JsonSerializer.CreateDefault())
           ?? throw new FormatException("The entry holds no payload.");

    public static bool TryParse(TransportMessage message, out ParsedRecord record)
    {
        record = default;

        try
        {
            var json = JObject.Parse(Encoding.UTF8.GetString(message.Data.Span));

            if (json.Value<string>(KindKey) is not { } kindName || !Enum.TryParse<ParameterKind>(kindName, out var kind) || !PayloadTypes.ContainsKey(kind))
                return false;

            record = new ParsedRecord(kind, json);
            return true;
        }
        catch (JsonException)
        {
            return false;
        }
    }

    /// <summary>The bytes of <paramref name="entry"/> as they are handed to the card to be written.</summary>
    public static MacInput Load(ModelBase entry)
    {
        ArgumentNullException.ThrowIfNull(entry);

        var kind = PayloadTypes.Single(pair => pair.Value == entry.GetType()).Key;

        var json = JObject.FromObject(entry);
        json.AddFirst(new JProperty(KindKey, kind.ToString()));

        return new MacInput(Encoding.UTF8.GetBytes(json.ToString(Formatting.None)));
    }
}
