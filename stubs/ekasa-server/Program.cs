// Stand-in for the e-Kasa tax authority server: the SOAP host that part 074's client posts signed
// RegisterReceiptRequest and RegisterLocationRequest envelopes to. It answers each one with a
// response computed from the request (the request's UUID, a receipt ID derived from its OKP code,
// the processing time), signed with WS-Security like the real service, or with a SOAP fault (error
// code -1) when the request is not one it can register. Start: dotnet run --project stubs/ekasa-server -- --urls http://127.0.0.1:3030
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
const string SchemaNs = "http://financnasprava.sk/garlelia/schema/v2";
const string WsseNs = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
const string WsuNs = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();

using var serverKey = RSA.Create(2048);
var certificateRequest = new CertificateRequest("CN=e-Kasa server stand-in, O=localhost", serverKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
using var serverCertificate = certificateRequest.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(5));

app.MapGet("/", () => Results.Text("e-Kasa server stand-in: POST SOAP envelopes here."));

app.MapPost("/{**path}", async (HttpContext context) =>
{
    var request = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
    try
    {
        using var reader = new StreamReader(context.Request.Body, Encoding.UTF8);
        request.LoadXml(await reader.ReadToEndAsync());
    }
    catch (XmlException exception)
    {
        return Soap(context, 500, Fault($"Request is not well-formed XML: {exception.Message}"));
    }

    var ns = new XmlNamespaceManager(request.NameTable);
    ns.AddNamespace("s", SoapNs);
    ns.AddNamespace("e", SchemaNs);
    var payload = request.SelectSingleNode("/s:Envelope/s:Body/*", ns) as XmlElement;
    if (payload is null)
        return Soap(context, 500, Fault("Request is not a SOAP 1.1 envelope with a body."));

    string? signatureError = VerifyRequestSignature(request);
    var header = payload.SelectSingleNode("e:Header", ns) as XmlElement;
    string requestUuid = header?.GetAttribute("Uuid") ?? string.Empty;
    var now = DateTimeOffset.Now;
    app.Logger.LogInformation("{Operation} {Uuid} (signature: {Signature})", payload.LocalName, requestUuid, signatureError ?? "valid");

    switch (payload.LocalName)
    {
        case "RegisterReceiptRequest":
        {
            var data = payload.SelectSingleNode("e:ReceiptData", ns) as XmlElement;
            var okp = payload.SelectSingleNode("e:ValidationCode/e:OKP", ns)?.InnerText;
            string? error = signatureError ?? CheckHeader(header) ??
                (data is null ? "ReceiptData is missing." : null) ??
                (string.IsNullOrWhiteSpace(okp) ? "ValidationCode/OKP is missing." : null);
            return error is null
                ? Soap(context, 200, Signed(Response("RegisterReceiptResponse", requestUuid, now, $"<Receipt Id=\"{ReceiptId(okp!, data!)}\"/>")))
                : Soap(context, 500, Fault(error));
        }
        case "RegisterLocationRequest":
        {
            var location = payload.SelectSingleNode("e:LocationData", ns) as XmlElement;
            string? error = signatureError ?? CheckHeader(header) ??
                (location is null ? "LocationData is missing." : null) ??
                (string.IsNullOrWhiteSpace(location!.GetAttribute("CashRegisterCode")) ? "LocationData/@CashRegisterCode is missing." : null);
            return error is null
                ? Soap(context, 200, Signed(Response("RegisterLocationResponse", requestUuid, now, string.Empty)))
                : Soap(context, 500, Fault(error));
        }
        default:
            return Soap(context, 500, Fault($"Unknown operation {payload.LocalName}."));
    }
});

app.Run();

// The receipt ID is computed from the request: "O-" and 32 hex digits of a hash of the OKP code,
// the cash register code and the receipt number, so the same request always gets the same ID.
static string ReceiptId(string okp, XmlElement data)
{
    string source = okp + "|" + data.GetAttribute("CashRegisterCode") + "|" + data.GetAttribute("ReceiptNumber");
    byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(source));
    return "O-" + Convert.ToHexString(hash, 0, 16);
}

static string? CheckHeader(XmlElement? header)
{
    if (header is null)
        return "Header is missing.";
    if (!Guid.TryParse(header.GetAttribute("Uuid"), out _))
        return "Header/@Uuid is not a UUID.";
    if (!DateTimeOffset.TryParse(header.GetAttribute("RequestDate"), out _))
        return "Header/@RequestDate is not a date and time.";
    return null;
}

static string Response(string name, string requestUuid, DateTimeOffset processDate, string content) =>
    $"<soapenv:Envelope xmlns:soapenv=\"{SoapNs}\"><soapenv:Header/><soapenv:Body>" +
    $"<{name} xmlns=\"{SchemaNs}\"><Header ProcessDate=\"{processDate:yyyy-MM-ddTHH:mm:sszzz}\" Uuid=\"{Guid.NewGuid()}\" RequestUuid=\"{System.Security.SecurityElement.Escape(requestUuid)}\"/>" +
    $"{content}</{name}></soapenv:Body></soapenv:Envelope>";

static string Fault(string message) =>
    $"<soapenv:Envelope xmlns:soapenv=\"{SoapNs}\"><soapenv:Body><soapenv:Fault><faultcode>soapenv:Client</faultcode>" +
    $"<faultstring>{System.Security.SecurityElement.Escape(message)}</faultstring><detail><Error xmlns=\"{SchemaNs}\" Code=\"-1\">{System.Security.SecurityElement.Escape(message)}</Error></detail>" +
    "</soapenv:Fault></soapenv:Body></soapenv:Envelope>";

IResult Soap(HttpContext context, int statusCode, string xml) =>
    Results.Text(xml, "text/xml; charset=utf-8", Encoding.UTF8, statusCode);

// Signs the body the way WS-Security does: a BinarySecurityToken with the server's certificate and
// an exclusive-c14n RSA-SHA256 signature over the body, referenced by its wsu:Id.
string Signed(string xml)
{
    var document = new XmlDocument { PreserveWhitespace = true };
    document.LoadXml(xml);
    var ns = new XmlNamespaceManager(document.NameTable);
    ns.AddNamespace("soapenv", SoapNs);
    var soapHeader = (XmlElement)document.SelectSingleNode("/soapenv:Envelope/soapenv:Header", ns)!;
    var body = (XmlElement)document.SelectSingleNode("/soapenv:Envelope/soapenv:Body", ns)!;

    string bodyId = "id-" + Guid.NewGuid().ToString("N");
    string tokenId = "X509-" + Guid.NewGuid().ToString("N");
    var idAttribute = document.CreateAttribute("wsu", "Id", WsuNs);
    idAttribute.Value = bodyId;
    body.Attributes.Append(idAttribute);

    var security = document.CreateElement("wsse", "Security", WsseNs);
    security.SetAttribute("mustUnderstand", SoapNs, "1");
    soapHeader.AppendChild(security);
    var token = document.CreateElement("wsse", "BinarySecurityToken", WsseNs);
    token.SetAttribute("EncodingType", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-soap-message-security-1.0#Base64Binary");
    token.SetAttribute("ValueType", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3");
    var tokenIdAttribute = document.CreateAttribute("wsu", "Id", WsuNs);
    tokenIdAttribute.Value = tokenId;
    token.Attributes.Append(tokenIdAttribute);
    token.InnerText = Convert.ToBase64String(serverCertificate.RawData);
    security.AppendChild(token);

    var signedXml = new WsuIdSignedXml(document) { SigningKey = serverKey };
    signedXml.SignedInfo!.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
    signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA256Url;
    var reference = new Reference("#" + bodyId) { DigestMethod = SignedXml.XmlDsigSHA256Url };
    reference.AddTransform(new XmlDsigExcC14NTransform());
    signedXml.AddReference(reference);

    var tokenReference = document.CreateElement("wsse", "SecurityTokenReference", WsseNs);
    var tokenReferenceTarget = document.CreateElement("wsse", "Reference", WsseNs);
    tokenReferenceTarget.SetAttribute("URI", "#" + tokenId);
    tokenReferenceTarget.SetAttribute("ValueType", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3");
    tokenReference.AppendChild(tokenReferenceTarget);
    var keyInfo = new KeyInfo();
    keyInfo.AddClause(new KeyInfoNode(tokenReference));
    signedXml.KeyInfo = keyInfo;
    signedXml.ComputeSignature();
    security.AppendChild(document.ImportNode(signedXml.GetXml(), true));
    return document.OuterXml;
}

// Checks the request's WS-Security signature against the certificate in its BinarySecurityToken.
// Returns null when it holds, or the reason it does not.
static string? VerifyRequestSignature(XmlDocument request)
{
    try
    {
        var ns = new XmlNamespaceManager(request.NameTable);
        ns.AddNamespace("wsse", WsseNs);
        ns.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);
        var token = request.SelectSingleNode("//wsse:BinarySecurityToken", ns);
        var signature = request.SelectSingleNode("//ds:Signature", ns) as XmlElement;
        if (token is null || signature is null)
            return "The request is not signed.";
        using var certificate = X509CertificateLoader.LoadCertificate(Convert.FromBase64String(token.InnerText));
        var signedXml = new WsuIdSignedXml(request);
        signedXml.LoadXml(signature);
        using var key = certificate.GetRSAPublicKey();
        return key is not null && signedXml.CheckSignature(key) ? null : "The request's signature does not verify.";
    }
    catch (Exception exception) when (exception is CryptographicException or FormatException or XmlException)
    {
        return $"The request's signature cannot be read: {exception.Message}";
    }
}

/// <summary>SignedXml that also finds elements by their wsu:Id attribute.</summary>
sealed class WsuIdSignedXml : SignedXml
{
    public WsuIdSignedXml(XmlDocument document) : base(document) { }

    public override XmlElement? GetIdElement(XmlDocument? document, string idValue) =>
        base.GetIdElement(document, idValue) ??
        document?.SelectSingleNode($"//*[@*[local-name()='Id' and namespace-uri()='http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd']='{idValue}']") as XmlElement;
}
