/*
 * Provides the plumbing for signed SOAP messaging: serializing objects to XML, wrapping them in an
 * envelope, signing and verifying that envelope with WS-Security elements, and creating the HTTP
 * request that carries a document. XmlSerializationHelper turns a value into an XmlDocument,
 * SoapEnvelopeBuilder.BuildEnvelope places it in a body beside an empty header, and
 * XmlSignatureHelper.SignDocument signs the body and puts a security element holding the
 * certificate token and the signature into the header. VerifySignature reverses this: it reads the
 * certificate from the header and checks the signature over the body. GarleLiaSignedXml,
 * X509SubjectKeyInfoClause and PrefixedXmlDocument customise how the signing library finds ids,
 * writes key info and names prefixes. Smaller helpers parse parameter lists, convert timestamps to
 * one fixed time zone, map service URIs to environments and validate years.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.ServiceModel.Channels;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using WellaLioClient;
using WellaLioClient.DTOs;
using WellaLioClient.Exceptions;

namespace FaultDetails
{
    /// <summary>
    /// Key info clause that points at a binary security token by id rather than embedding key
    /// material; SignDocument builds one per signature with the same token id it gives the token
    /// element.
    /// </summary>
    [Serializable]
    internal sealed class X509SubjectKeyInfoClause : KeyInfoClause
    {
        /// <summary>
        /// Not readonly because LoadXml replaces it with the id read from an element.
        /// </summary>
        private string _tokenId;

        /// <summary>
        /// Every element GetXml creates is owned by this document, so the output can be inserted
        /// into it without importing.
        /// </summary>
        private readonly XmlDocument _document;

        private readonly KeyInfoX509Data _x509Data = new KeyInfoX509Data();

        /// <summary>
        /// Both arguments are required; a null token id or document throws ArgumentNullException.
        /// </summary>
        public X509SubjectKeyInfoClause(string tokenId, XmlDocument document)
        {
            _tokenId = tokenId ?? throw new ArgumentNullException(Text.StringTable.GetString43());
            _document = document ?? throw new ArgumentNullException(Text.StringTable.GetString44());
        }

        /// <summary>
        /// Builds a new outer element with one reference child on each call, the same shape that
        /// XmlDocumentExtensions.CreateKeyInfo produces; the second attribute uses the same name
        /// and value pair that CreateBinarySecurityToken sets on the token.
        /// </summary>
        public override XmlElement GetXml() 
        {
            XmlElement keyReference = XmlDocumentExtensions2.CreateQualifiedElement(_document, WsseConstants.DsigNamespace, Text.StringTable.GetString45());
            XmlElement reference = XmlDocumentExtensions2.CreateQualifiedElement(_document, WsseConstants.DsigNamespace, Text.StringTable.GetString46());
            // The reference target is a fixed prefix plus the token id, so it matches the Id that
            // CreateBinarySecurityToken writes when given the same token id.
            reference.SetAttribute(Text.StringTable.GetString47(), Text.StringTable.GetString48() + _tokenId);
            reference.SetAttribute(Text.StringTable.GetString49(), Text.StringTable.GetString50());
            keyReference.AppendChild(reference);
            return keyReference;
        }

        /// <summary>
        /// Hands out the held X509 data object itself, so subject key ids added by the caller stay
        /// in this clause.
        /// </summary>
        public KeyInfoX509Data GetX509Data()
        {
            return _x509Data;
        }

        /// <summary>
        /// Reads only the id attribute in the WSSE namespace from the given element; the element's
        /// children are not inspected.
        /// </summary>
        public override void LoadXml(XmlElement element)
        {
            _tokenId = element.GetAttribute(Text.StringTable.GetString51(), WsseConstants.WsseNamespace.GetNamespaceUri());
        }
    }
    /// <summary>
    /// SignedXml whose id lookup also accepts WSSE-namespaced Id attributes, so signature
    /// references to the body can be resolved.
    /// </summary>
    internal sealed class GarleLiaSignedXml : SignedXml
    {
        public GarleLiaSignedXml() 
        {
        }

        public GarleLiaSignedXml(XmlElement element) : base(element)
        {
        }

        public GarleLiaSignedXml(XmlDocument document) : base(document)
        {
        }

        /// <summary>
        /// Tries the library's own id lookup first and uses its result whenever it finds an
        /// element; only on a miss does it search by the WSSE id attribute.
        /// </summary>
        public override XmlElement GetIdElement(XmlDocument document, string idValue)
        {
            XmlElement element = base.GetIdElement(document, idValue);
            if (element != null)
            {
                return element;
            }
            // The id value is spliced straight into the XPath text below, so null or any value
            // containing a single or double quote returns null before a query is built.
            if (idValue == null || idValue.IndexOfAny(new[] { '\'', '"' }) >= 0)
            {
                return null;
            }
            // The query uses the WSSE prefix, so the manager must register that prefix against
            // this document's name table before selecting.
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(document.NameTable);
            XmlNamespaceManagerExtensions.AddQualifiedNamespace(namespaceManager, WsseConstants.WsseNamespace);
            // SelectSingleNode returns the first match in document order, so with duplicate ids
            // the earliest element wins; a non-element match becomes null through the as cast.
            return document.SelectSingleNode(Text.StringTable.GetString52() + WsseConstants.WsseNamespace.GetName() + Text.StringTable.GetString53() + idValue + Text.StringTable.GetString54(), namespaceManager) as XmlElement;
        }
    }
    /// <summary>
    /// Local names and URIs of the WS-Security elements, plus the namespace pairs used for prefixes
    /// and XPath lookups.
    /// </summary>
    internal static class WsseConstants
    {
        public const string SecurityName = "Security";

        public const string BinarySecurityTokenName = "BinarySecurityToken";

        public const string SecurityTokenReferenceName = "SecurityTokenReference";

        public const string ReferenceName = "Reference";

        public const string SignatureName = "Signature";

        public const string EncodingTypeName = "EncodingType";

        public const string ValueTypeName = "ValueType";

        /// <summary>
        /// Value type identifying an X.509 v3 token in the WS-Security token profile.
        /// </summary>
        public const string X509TokenProfileUri = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3";

        /// <summary>
        /// Encoding type marking token content as Base64 binary.
        /// </summary>
        public const string Base64BinaryUri = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-soap-message-security-1.0#Base64Binary";

        /// <summary>
        /// Each QualifiedName supplies a name through GetName, used as prefix in XPath and
        /// attributes, and a URI through GetNamespaceUri.
        /// </summary>
        public static readonly QualifiedName WsseNamespace = new QualifiedName(Text.StringTable.GetString55(), Text.StringTable.GetString56());

        public static readonly QualifiedName DsigNamespace = new QualifiedName(Text.StringTable.GetString57(), Text.StringTable.GetString58());

        public static readonly QualifiedName WsuNamespace = new QualifiedName(Text.StringTable.GetString59(), Text.StringTable.GetString60());
    }
    /// <summary>
    /// Factories for the token and key info elements that SignDocument and the key info clause rely
    /// on.
    /// </summary>
    internal static class XmlDocumentExtensions
    {
        /// <summary>
        /// Builds the binary security token: the certificate's Base64 text with two fixed
        /// attributes and a WSSE-qualified Id attribute set to tokenId; null document or
        /// certificate throws ArgumentNullException.
        /// </summary>
        internal static XmlElement CreateBinarySecurityToken(this XmlDocument document, string tokenId, X509Certificate2 certificate)
        {
            if (document == null)
            {
                throw new ArgumentNullException(Text.StringTable.GetString61());
            }
            if (certificate == null)
            {
                throw new ArgumentNullException(Text.StringTable.GetString16());
            }
            // X509ContentType.Cert exports only the public certificate, so no private key material
            // reaches the message.
            var encodedCertificate = Convert.ToBase64String(certificate.Export(X509ContentType.Cert));
            XmlElement result = XmlDocumentExtensions2.CreateQualifiedElement(document, WsseConstants.DsigNamespace, Text.StringTable.GetString62());
            result.SetAttribute(Text.StringTable.GetString63(), Text.StringTable.GetString64());
            result.SetAttribute(Text.StringTable.GetString49(), Text.StringTable.GetString50());
            // The Id attribute is created with the WSSE prefix and namespace so that key
            // references and GarleLiaSignedXml.GetIdElement can locate the token by it.
            XmlAttribute xmlAttribute = document.CreateAttribute(WsseConstants.WsseNamespace.GetName(), Text.StringTable.GetString51(), WsseConstants.WsseNamespace.GetNamespaceUri());
            xmlAttribute.InnerText = tokenId;
            result.SetAttributeNode(xmlAttribute);
            result.InnerText = encodedCertificate;
            return result;
        }

        /// <summary>
        /// Builds the same reference structure as X509SubjectKeyInfoClause.GetXml but freezes it in
        /// a KeyInfoNode, so the XML is fixed when this method returns; a null document throws
        /// ArgumentNullException.
        /// </summary>
        internal static KeyInfo CreateKeyInfo(this XmlDocument document, string tokenId)
        {
            if (document == null)
            {
                throw new ArgumentNullException(Text.StringTable.GetString61());
            }
            KeyInfo keyInfo = new KeyInfo();
            XmlElement keyReference = XmlDocumentExtensions2.CreateQualifiedElement(document, WsseConstants.DsigNamespace, Text.StringTable.GetString45());
            XmlElement reference = XmlDocumentExtensions2.CreateQualifiedElement(document, WsseConstants.DsigNamespace, Text.StringTable.GetString46());
            reference.SetAttribute(Text.StringTable.GetString47(), Text.StringTable.GetString48() + tokenId);
            reference.SetAttribute(Text.StringTable.GetString49(), Text.StringTable.GetString50());
            keyReference.AppendChild(reference);
            KeyInfoNode keyInfoNode = new KeyInfoNode(keyReference);
            keyInfo.AddClause(keyInfoNode);
            return keyInfo;
        }
    }
    /// <summary>
    /// XmlDocument that assigns a namespace-based prefix to elements created without one, except
    /// for a fixed list of local names.
    /// </summary>
    internal sealed class PrefixedXmlDocument : XmlDocument
    {
        public const string SignaturePrefix = "ds";

        /// <summary>
        /// When no prefix is given and the local name is not in the list, the prefix comes from
        /// GetPrefixForNamespace; a caller-supplied prefix is always kept.
        /// </summary>
        public override XmlElement CreateElement(string prefix, string localName, string namespaceURI)
        {
            // The list is rebuilt on every call and matched with case-sensitive string equality on
            // the local name only, whatever its namespace.
            if (string.IsNullOrEmpty(prefix) && !new List<string> {
                Text.StringTable.GetString65(),
                Text.StringTable.GetString66(),
                Text.StringTable.GetString67(),
                Text.StringTable.GetString68(),
                Text.StringTable.GetString46(),
                Text.StringTable.GetString69(),
                Text.StringTable.GetString70(),
                Text.StringTable.GetString67(),
                Text.StringTable.GetString71(),
                Text.StringTable.GetString72()
            }.Contains(localName))
            {
                prefix = GetPrefixForNamespace(namespaceURI);
            }
            return base.CreateElement(prefix, localName, namespaceURI);
        }

        /// <summary>
        /// Walks depth-first, setting children before their parent; nodes in one specific namespace
        /// get a fixed prefix, while nodes in the namespace held by WsuNamespace or with no prefix
        /// get the given prefix; other prefixed nodes are left unchanged.
        /// </summary>
        public static XmlNode SetPrefixRecursive(string prefix, XmlNode node)
        {
            foreach (XmlNode childNode in node.ChildNodes)
            {
                SetPrefixRecursive(prefix, childNode);
            }
            if (node.NamespaceURI == Text.StringTable.GetString73())
            {
                node.Prefix = Text.StringTable.GetString74();
            }
            else if (node.NamespaceURI == Text.StringTable.GetString60() || string.IsNullOrEmpty(node.Prefix))
            {
                node.Prefix = prefix;
            }
            return node;
        }

        /// <summary>
        /// Maps two known namespace URIs to prefixes; the second returns the same name WsuNamespace
        /// pairs with that URI, and any other URI gets an empty prefix, which leaves the element
        /// unprefixed.
        /// </summary>
        public static string GetPrefixForNamespace(string namespaceUri)
        {
            if (namespaceUri == Text.StringTable.GetString73())
            {
                return Text.StringTable.GetString74();
            }
            if (namespaceUri == Text.StringTable.GetString60())
            {
                return Text.StringTable.GetString59();
            }
            return string.Empty;
        }
    }
    /// <summary>
    /// Signs and verifies SOAP envelopes whose body is referenced from a signature in the header.
    /// </summary>
    internal static class XmlSignatureHelper
    {
        /// <summary>
        /// Parses a copy of the document into a PrefixedXmlDocument, so the caller's document is
        /// never changed; the out certificate is the one taken from the message header, and the
        /// result is the signature check over the body.
        /// </summary>
        public static bool VerifySignature(XmlDocument document, out X509Certificate2 certificate)
        {
            if (document == null)
            {
                throw new ArgumentNullException(Text.StringTable.GetString61());
            }
            var signedDocument = new PrefixedXmlDocument();
            signedDocument.LoadXml(document.OuterXml);
            var namespaceManager = new XmlNamespaceManager(signedDocument.NameTable);
            // The SOAP prefix is read from the root element's own declaration, so the XPath below
            // matches whatever prefix the message uses.
            var soapPrefix = signedDocument.DocumentElement.GetPrefixOfNamespace(Text.StringTable.GetString75());
            namespaceManager.AddNamespace(soapPrefix, Text.StringTable.GetString75());
            XmlNamespaceManagerExtensions.AddQualifiedNamespace(namespaceManager, WsseConstants.DsigNamespace);
            XmlNamespaceManagerExtensions.AddQualifiedNamespace(namespaceManager, WsseConstants.WsseNamespace);
            // Header and body are found with paths of the same shape that differ only in the last
            // step; both elements must be present.
            XmlElement header = XmlDocumentExtensions2.SelectRequiredElement(signedDocument, soapPrefix + Text.StringTable.GetString76() + soapPrefix + Text.StringTable.GetString77(), namespaceManager);
            XmlElement body = XmlDocumentExtensions2.SelectRequiredElement(signedDocument, soapPrefix + Text.StringTable.GetString76() + soapPrefix + Text.StringTable.GetString78(), namespaceManager);
            // The certificate text is taken from a child of a child of the header, both found with
            // the Dsig prefix.
            XmlElement certificateElement = XmlElementExtensions.SelectRequiredElement(XmlElementExtensions.SelectRequiredElement(header, WsseConstants.DsigNamespace.GetName() + Text.StringTable.GetString79(), namespaceManager), WsseConstants.DsigNamespace.GetName() + Text.StringTable.GetString80(), namespaceManager);
            // The signature element is found by local name and namespace rather than by prefix, so
            // its own prefix does not matter.
            XmlElement xmlSignature = (XmlElement)XmlElementExtensions.SelectRequiredNode(header, Text.StringTable.GetString81(), Text.StringTable.GetString60());
            // Building SignedXml over the body's document lets body references be resolved through
            // GarleLiaSignedXml.GetIdElement.
            var signedXml = new GarleLiaSignedXml(body);
            signedXml.LoadXml(xmlSignature);
            byte[] rawData = Convert.FromBase64String(certificateElement.InnerText);
            // The certificate is decoded from the message's own Base64 text, and its RSA public
            // key is the one the check uses.
            certificate = new X509Certificate2(rawData);
            RSA publicKey = certificate.GetRSAPublicKey();
            return signedXml.CheckSignature(publicKey);
        }

        /// <summary>
        /// Returns a new signed copy; the input document is left as it was. Null document or
        /// certificate throws ArgumentNullException.
        /// </summary>
        public static XmlDocument SignDocument(XmlDocument document, X509Certificate2 certificate)
        {
            if (document == null)
            {
                throw new ArgumentNullException(Text.StringTable.GetString61());
            }
            if (certificate == null)
            {
                throw new ArgumentNullException(Text.StringTable.GetString16());
            }
            var signedDocument = new PrefixedXmlDocument();
            signedDocument.LoadXml(document.OuterXml);
            var namespaceManager = new XmlNamespaceManager(signedDocument.NameTable);
            var soapPrefix = signedDocument.DocumentElement.GetPrefixOfNamespace(Text.StringTable.GetString75());
            namespaceManager.AddNamespace(soapPrefix, Text.StringTable.GetString75());
            XmlElement header = XmlDocumentExtensions2.SelectRequiredElement(signedDocument, soapPrefix + Text.StringTable.GetString76() + soapPrefix + Text.StringTable.GetString77(), namespaceManager);
            XmlElement body = XmlDocumentExtensions2.SelectRequiredElement(signedDocument, soapPrefix + Text.StringTable.GetString76() + soapPrefix + Text.StringTable.GetString78(), namespaceManager);
            // One GUID-based value per call feeds every id below, so the ids from a single signing
            // share a core and differ only in their fixed affixes.
            var uniqueId = Guid.NewGuid().ToString().Replace(Text.StringTable.GetString82(), Text.StringTable.GetString83());
            var keyInfoId = Text.StringTable.GetString84() + uniqueId + Text.StringTable.GetString85();
            var tokenId = Text.StringTable.GetString86() + uniqueId + Text.StringTable.GetString87();
            var subjectKeyId = Text.StringTable.GetString88() + uniqueId + Text.StringTable.GetString89();
            string bodyId;
            // An existing WSSE Id on the body is reused, so an already-referenced body keeps its
            // id; otherwise a new one is derived from the GUID value.
            XmlElementExtensions.TryGetAttribute(body, Text.StringTable.GetString51(), WsseConstants.WsseNamespace.GetNamespaceUri(), out bodyId);
            // The body gets an attribute carrying the WSSE namespace URI before any Id is written.
            body.SetAttribute(Text.StringTable.GetString90(), WsseConstants.WsseNamespace.GetNamespaceUri());
            if (string.IsNullOrEmpty(bodyId))
            {
                bodyId = Text.StringTable.GetString91() + uniqueId + Text.StringTable.GetString92();
                body.SetAttribute(Text.StringTable.GetString51(), WsseConstants.WsseNamespace.GetNamespaceUri(), bodyId);
            }
            var signedXml = new GarleLiaSignedXml(body);
            CspParameters cspParameters = new CspParameters();
            cspParameters.Flags = CspProviderFlags.CreateEphemeralKey;
            XmlElement xmlSignature;
            XmlElement securityElement;
            XmlElement tokenElement;
            // The certificate's RSA private key is copied into an ephemeral CSP key through its
            // XML form, so the certificate must carry a private key whose parameters can be
            // exported; the provider is disposed once the signature XML exists.
            using (RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider(cspParameters))
            {
                var privateKeyXml = certificate.GetRSAPrivateKey().ToXmlString(true);
                rsaProvider.FromXmlString(privateKeyXml);
                signedXml.SigningKey = rsaProvider;
                signedXml.SignedInfo.CanonicalizationMethod = Text.StringTable.GetString73();
                ((XmlDsigExcC14NTransform)signedXml.SignedInfo.CanonicalizationMethodObject).InclusiveNamespacesPrefixList = soapPrefix;
                signedXml.SignedInfo.SignatureMethod = Text.StringTable.GetString93();
                // The single reference targets the body through a fixed prefix plus bodyId, which
                // GarleLiaSignedXml resolves through the WSSE Id.
                Reference reference = new Reference
                {
                    Uri = Text.StringTable.GetString48() + bodyId
                };
                reference.AddTransform(new XmlDsigExcC14NTransform());
                reference.DigestMethod = Text.StringTable.GetString94();
                signedXml.AddReference(reference);
                KeyInfo keyInfo = new KeyInfo
                {
                    Id = keyInfoId
                };
                // The clause's token id equals the one given to the binary security token below,
                // tying key info to the token.
                X509SubjectKeyInfoClause keyInfoClause = new X509SubjectKeyInfoClause(tokenId, signedDocument);
                keyInfoClause.GetX509Data().AddSubjectKeyId(subjectKeyId);
                keyInfo.AddClause(keyInfoClause);
                signedXml.KeyInfo = keyInfo;
                signedXml.ComputeSignature();
                xmlSignature = signedXml.GetXml();
            }
            // After signing, a security element is built, the token goes into it, then it goes
            // into the header, and finally the signature is added to it.
            securityElement = XmlDocumentExtensions2.CreateQualifiedElement(signedDocument, WsseConstants.DsigNamespace, Text.StringTable.GetString95());
            securityElement.SetAttribute(Text.StringTable.GetString90(), WsseConstants.WsseNamespace.GetNamespaceUri());
            tokenElement = XmlDocumentExtensions.CreateBinarySecurityToken(signedDocument, tokenId, certificate);
            XmlElementExtensions.ReplaceChild(securityElement, tokenElement);
            XmlElementExtensions.ReplaceChild(header, securityElement);
            XmlElementExtensions.ReplaceChild(securityElement, xmlSignature);
            return signedDocument;
        }
    }
    /// <summary>
    /// Multimap parsed from a name=value list; a name may repeat, and each value is kept in the
    /// order it was matched.
    /// </summary>
    internal sealed class ParameterList
    {
        private readonly Dictionary<string, List<string>> _parameters;

        /// <summary>
        /// Grammar of such a list: a name of uppercase letters, digits, commas or dots, then '=',
        /// then a double-quoted value with doubled inner quotes or text up to the next comma; for
        /// CN=A, O="B, C" the pairs are CN with A and O with "B, C" including its quotes.
        /// </summary>
        private const string ParameterPattern = "(?:^|,\\s?)(?:(?<name>[A-Z,0-9,.]+)=(?<val>\"(?:[^\"]|\"\")+\"|[^,]+))+";

        /// <summary>
        /// Null or empty input throws ArgumentException; each match must expose a name group and a
        /// value group, otherwise InvalidOperationException is thrown.
        /// </summary>
        public ParameterList(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException(Text.StringTable.GetString96(), Text.StringTable.GetString97());
            }
            _parameters = new Dictionary<string, List<string>>();
            foreach (Match match in Regex.Matches(value, Text.StringTable.GetString98()))
            {
                if (match.Groups.Count < 3)
                {
                    throw new InvalidOperationException(Text.StringTable.GetString99());
                }
                AddValue(match.Groups[1].Value, match.Groups[2].Value);
            }
        }

        /// <summary>
        /// True only when the name exists and one of its values matches exactly; an unknown name
        /// gives false.
        /// </summary>
        public bool Contains(string name, string value)
        {
            List<string> list;
            return _parameters.TryGetValue(name, out list) && list.Contains(value);
        }

        /// <summary>
        /// Whitespace-only names or values throw ArgumentException; a repeated name appends to its
        /// existing list instead of replacing it.
        /// </summary>
        private void AddValue(string name, string value)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException(Text.StringTable.GetString100(), Text.StringTable.GetString101());
            }
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException(Text.StringTable.GetString102(), Text.StringTable.GetString103());
            }
            if (!_parameters.ContainsKey(name))
            {
                _parameters.Add(name, new List<string>(1));
            }
            _parameters[name].Add(value);
        }

        /// <summary>
        /// Parses and formats sorted, so inputs that differ only in the order of their pairs give
        /// the same string, e.g. O=B, CN=A and CN=A, O=B.
        /// </summary>
        public static string Normalize(string value)
        {
            return new ParameterList(value).Format(true);
        }

        public override string ToString()
        {
            return this.Format(false);
        }

        /// <summary>
        /// Emits one item per value, so a name with two values appears twice; sorting orders names
        /// and then each name's values with the default culture-sensitive comparer, while unsorted
        /// output follows the dictionary's enumeration order.
        /// </summary>
        public string Format(bool sorted)
        {
            List<string> items = new List<string>();
            IEnumerable<KeyValuePair<string, List<string>>> pairs;
            if (!sorted)
            {
                pairs = _parameters.ToList();
            }
            else
            {
                pairs = from k in _parameters
                        orderby k.Key
                        select k;
            }
            foreach (KeyValuePair<string, List<string>> pair in pairs)
            {
                IEnumerable<string> values;
                if (!sorted)
                {
                    values = pair.Value;
                }
                else
                {
                    values = from s in pair.Value
                             orderby s
                             select s;
                }
                foreach (string value in values)
                {
                    items.Add(pair.Key + Text.StringTable.GetString104() + value);
                }
            }
            return string.Join(Text.StringTable.GetString105(), items);
        }
    }
    /// <summary>
    /// Converts timestamps to and from text, always expressed in one time zone looked up by id.
    /// </summary>
    internal class GarleLiaDateTime
    {
        private const string TimestampFormat = "yyyy-MM-ddTHH:mm:ssK";

        /// <summary>
        /// Looked up once at type initialization; if the id is unknown on the machine, the first
        /// use of this type fails.
        /// </summary>
        private static readonly TimeZoneInfo TargetTimeZone = TimeZoneInfo.FindSystemTimeZoneById(Text.StringTable.GetString107());

        public static string FormatTimestamp(DateTimeOffset value)
        {
            // The instant is kept and only its offset changes before formatting.
            return DateTimeOffsetExtensions.ToTimeZone(value, TargetTimeZone).ToString(Text.StringTable.GetString106());
        }

        public static DateTimeOffset ParseTimestamp(string value)
        {
            // Parsing uses the current culture because the provider is null, then re-expresses the
            // parsed instant in the target zone.
            return DateTimeOffsetExtensions.ToTimeZone(DateTimeOffset.ParseExact(value, Text.StringTable.GetString106(), null), TargetTimeZone);
        }
    }
    internal static class DateTimeOffsetExtensions
    {
        /// <summary>
        /// ConvertTime keeps the instant and changes only the offset, e.g. 12:00+00:00 becomes
        /// 13:00+01:00 in a zone then at +01:00.
        /// </summary>
        public static DateTimeOffset ToTimeZone(this DateTimeOffset value, TimeZoneInfo timeZone)
        {
            return TimeZoneInfo.ConvertTime(value, timeZone);
        }
    }
    internal static class EnvironmentUriExtensions
    {
        /// <summary>
        /// Compares the URI with the Playground URI and then the Production URI; on no match it
        /// still sets Production as the out value, so only the return value tells a match apart.
        /// </summary>
        public static bool TryGetEnvironment(this Uri uri, out GarleLiaEnvironment environment)
        {
            if (uri == EnvironmentUriResolver.ToServiceUri(GarleLiaEnvironment.Playground))
            {
                environment = GarleLiaEnvironment.Playground;
                return true;
            }
            if (uri == EnvironmentUriResolver.ToServiceUri(GarleLiaEnvironment.Production))
            {
                environment = GarleLiaEnvironment.Production;
                return true;
            }
            environment = GarleLiaEnvironment.Production;
            return false;
        }
    }
    internal static class SoapEnvelopeBuilder
    {
        /// <summary>
        /// Builds a new document with an empty header followed by a body holding a copy of the
        /// content's root element; null content throws ArgumentNullException, and the content
        /// document is not modified.
        /// </summary>
        public static XmlDocument BuildEnvelope(XmlDocument content)
        {
            if (content == null)
            {
                throw new ArgumentNullException(Text.StringTable.GetString108());
            }
            var xmlDocument = new XmlDocument();
            XmlDocumentExtensions2.CopyXmlDeclaration(xmlDocument, content);
            // The envelope uses the same SOAP namespace that signing and verification use to find
            // the header and body.
            var envelope = xmlDocument.CreateElement(Text.StringTable.GetString109(), Text.StringTable.GetString110(), Text.StringTable.GetString75());
            XmlElementExtensions.SetQualifiedAttribute(envelope, SoapConstants.DefaultEnvelopeName);
            XmlElementExtensions.SetQualifiedAttribute(envelope, SoapConstants.AlternateEnvelopeName);
            XmlElement header = xmlDocument.CreateElement(Text.StringTable.GetString109(), Text.StringTable.GetString111(), Text.StringTable.GetString75());
            envelope.AppendChild(header);
            XmlElement body = xmlDocument.CreateElement(Text.StringTable.GetString109(), Text.StringTable.GetString112(), Text.StringTable.GetString75());
            // Copying through OuterXml text carries the namespace declarations on the content root
            // into the body.
            body.InnerXml = content.DocumentElement.OuterXml;
            envelope.AppendChild(body);
            xmlDocument.AppendChild(envelope);
            return xmlDocument;
        }

        /// <summary>
        /// Creates a POST request and writes the document's root element into its request stream
        /// before returning; the SOAP action header is added only when an action is given, and a
        /// null document throws ArgumentNullException.
        /// </summary>
        internal static System.Net.HttpWebRequest CreateRequest(Uri uri, XmlDocument document, string soapAction = "")
        {
            if (document == null)
            {
                throw new ArgumentNullException(Text.StringTable.GetString113());
            }
            System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(uri);
            if (!string.IsNullOrEmpty(soapAction))
            {
                httpWebRequest.Headers.Add(Text.StringTable.GetString29(), soapAction);
            }
            httpWebRequest.ContentType = Text.StringTable.GetString114();
            httpWebRequest.Accept = Text.StringTable.GetString115();
            httpWebRequest.Method = Text.StringTable.GetString116();
            // The writer is disposed inside the stream's using block, so its buffered output is
            // flushed before the request stream closes.
            using (var requestStream = httpWebRequest.GetRequestStream())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(requestStream))
                {
                    document.DocumentElement.WriteTo(xmlWriter);
                }
            }
            return httpWebRequest;
        }
    }
    internal static class Validation
    {
        /// <summary>
        /// Accepts -1 and any year from 2000 up; for example 1999 throws
        /// ArgumentOutOfRangeException while 2000 and -1 pass.
        /// </summary>
        public static void ValidateYear(int year)
        {
            if (year != -1 && year < 2000)
            {
                throw new ArgumentOutOfRangeException(Text.StringTable.GetString117());
            }
        }
    }
    /// <summary>
    /// StringWriter that reports UTF-8, so an XmlWriter over it declares utf-8 instead of
    /// StringWriter's default UTF-16.
    /// </summary>
    internal sealed class Utf8StringWriter : EncodingStringWriter
    {
        public Utf8StringWriter() : base(Encoding.UTF8)
        {
        }
    }
    /// <summary>
    /// Only the reported encoding changes; the text is still held as a .NET string, and a null
    /// encoding throws ArgumentNullException.
    /// </summary>
    internal class EncodingStringWriter : System.IO.StringWriter
    {
        private readonly Encoding _encoding;

        public EncodingStringWriter(Encoding encoding)
        {
            _encoding = encoding ?? throw new ArgumentNullException(Text.StringTable.GetString118());
        }

        public sealed override Encoding Encoding
        {
            get
            {
                return _encoding;
            }
        }
    }
    /// <summary>
    /// Every overload ends in SerializeTo; the generic overloads serialize with the static type T0,
    /// not the value's runtime type.
    /// </summary>
    internal static class XmlSerializationHelper
    {
        /// <summary>
        /// A mutable static field, so changing it alters the encoding for all later calls that do
        /// not pass one.
        /// </summary>
        internal static Encoding DefaultEncoding = Encoding.UTF8;

        public static string SerializeToString<T0>(T0 value, string defaultNamespace)
        {
            return SerializeToString((object)value, typeof(T0), defaultNamespace);
        }

        public static string SerializeToString(object value, Type type, string defaultNamespace)
        {
            return SerializeToString(value, type, defaultNamespace, DefaultEncoding);
        }

        public static string SerializeToString(object value, Type type, string defaultNamespace, Encoding encoding)
        {
            using (EncodingStringWriter textWriter = new EncodingStringWriter(encoding))
            {
                // The XML declaration's encoding comes from the text writer's Encoding, i.e. the
                // encoding passed in.
                SerializeTo(XmlWriter.Create(textWriter), value, type, defaultNamespace);
                return textWriter.ToString();
            }
        }

        public static void SerializeTo<T0>(XmlWriter writer, T0 value, string defaultNamespace)
        {
            SerializeTo(writer, (object)value, typeof(T0), defaultNamespace);
        }

        public static void SerializeTo(XmlWriter writer, object value, Type type, string defaultNamespace)
        {
            // A new XmlSerializer is built for each call, with the given default namespace applied
            // to unqualified elements.
            var xmlSerializer = new XmlSerializer(type, defaultNamespace);
            xmlSerializer.Serialize(writer, value);
        }

        public static XmlDocument SerializeToDocument<T0>(T0 value, string defaultNamespace)
        {
            return SerializeToDocument<T0>(value, defaultNamespace, DefaultEncoding);
        }

        public static XmlDocument SerializeToDocument<T0>(T0 value, string defaultNamespace, Encoding encoding)
        {
            return SerializeToDocument((object)value, typeof(T0), defaultNamespace, encoding);
        }

        public static XmlDocument SerializeToDocument(object value, Type type, string defaultNamespace)
        {
            return SerializeToDocument(value, type, defaultNamespace, DefaultEncoding);
        }

        /// <summary>
        /// Serializes to a string first and then parses it into a new XmlDocument, so the result is
        /// independent of any writer.
        /// </summary>
        public static XmlDocument SerializeToDocument(object value, Type type, string defaultNamespace, Encoding encoding)
        {
            string str = SerializeToString(value, type, defaultNamespace, encoding);
            var xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(str);
            return xmlDocument;
        }
    }
}
