namespace App.Faults {
    using global::Text;

    internal class HttpWebRequestAdapter : IWebRequest {
        private readonly System.Net.HttpWebRequest request;
        
        public HttpWebRequestAdapter(System.Net.HttpWebRequest request) {
            this.request = request;
        }
        
        public string Method {
            get { return request.Method; }
            set { request.Method = value; }
        }
        
        public IWebResponse GetResponse() {
            return new HttpWebResponseAdapter(request.GetResponse());
        }
        
        public System.IAsyncResult BeginGetResponse(System.AsyncCallback callback, object state) {
            return request.BeginGetResponse(callback, state);
        }
        
        public IWebResponse EndGetResponse(System.IAsyncResult asyncResult) {
            return new HttpWebResponseAdapter(request.EndGetResponse(asyncResult));
        }
        
        public System.IAsyncResult BeginGetRequestStream(System.AsyncCallback callback, object state) {
            return request.BeginGetRequestStream(callback, state);
        }
        
        public System.IO.Stream EndGetRequestStream(System.IAsyncResult asyncResult) {
            return request.EndGetRequestStream(asyncResult);
        }
        
        public System.Threading.Tasks.Task<System.IO.Stream> GetRequestStreamAsync() {
            return request.GetRequestStreamAsync();
        }
        
        public System.Threading.Tasks.Task<System.Net.WebResponse> GetResponseAsync() {
            return request.GetResponseAsync();
        }

        public System.IO.Stream GetRequestStream()
        {
            return request.GetRequestStream();
        }

        public void Abort()
        {
            request.Abort();
        }

        public void AddRange(int from, int to)
        {
            request.AddRange(from, to);
        }

        public void AddRange(int range)
        {
            request.AddRange(range);
        }

        public void AddRange(string rangeSpecifier, int from, int to)
        {
            request.AddRange(rangeSpecifier, from, to);
        }

        public void AddRange(string rangeSpecifier, int range)
        {
            request.AddRange(rangeSpecifier, range);
        }

        public bool AllowAutoRedirect
        {
            get { return request.AllowAutoRedirect; }
            set { request.AllowAutoRedirect = value; }
        }

        public bool AllowWriteStreamBuffering
        {
            get { return request.AllowWriteStreamBuffering; }
            set { request.AllowWriteStreamBuffering = value; }
        }

        public bool HaveResponse
        {
            get { return request.HaveResponse; }
        }

        public bool KeepAlive
        {
            get { return request.KeepAlive; }
            set { request.KeepAlive = value; }
        }

        public bool Pipelined
        {
            get { return request.Pipelined; }
            set { request.Pipelined = value; }
        }

        public bool PreAuthenticate
        {
            get { return request.PreAuthenticate; }
            set { request.PreAuthenticate = value; }
        }

        public bool UnsafeAuthenticatedConnectionSharing
        {
            get { return request.UnsafeAuthenticatedConnectionSharing; }
            set { request.UnsafeAuthenticatedConnectionSharing = value; }
        }

        public bool SendChunked
        {
            get { return request.SendChunked; }
            set { request.SendChunked = value; }
        }

        public System.Net.DecompressionMethods AutomaticDecompression
        {
            get { return request.AutomaticDecompression; }
            set { request.AutomaticDecompression = value; }
        }

        public int MaximumResponseHeadersLength
        {
            get { return request.MaximumResponseHeadersLength; }
            set { request.MaximumResponseHeadersLength = value; }
        }

        public System.Security.Cryptography.X509Certificates.X509CertificateCollection ClientCertificates
        {
            get { return request.ClientCertificates; }
            set { request.ClientCertificates = value; }
        }

        public System.Net.CookieContainer CookieContainer
        {
            get { return request.CookieContainer; }
            set { request.CookieContainer = value; }
        }

        public System.Uri RequestUri
        {
            get { return request.RequestUri; }
        }

        public long ContentLength
        {
            get { return request.ContentLength; }
            set { request.ContentLength = value; }
        }

        public int Timeout
        {
            get { return request.Timeout; }
            set { request.Timeout = value; }
        }

        public int ReadWriteTimeout
        {
            get { return request.ReadWriteTimeout; }
            set { request.ReadWriteTimeout = value; }
        }

        public System.Uri Address
        {
            get { return request.Address; }
        }

        public System.Net.ServicePoint ServicePoint
        {
            get { return request.ServicePoint; }
        }

        public int MaximumAutomaticRedirections
        {
            get { return request.MaximumAutomaticRedirections; }
            set { request.MaximumAutomaticRedirections = value; }
        }

        public System.Net.ICredentials Credentials
        {
            get { return request.Credentials; }
            set { request.Credentials = value; }
        }

        public bool UseDefaultCredentials
        {
            get { return request.UseDefaultCredentials; }
            set { request.UseDefaultCredentials = value; }
        }

        public string ConnectionGroupName
        {
            get { return request.ConnectionGroupName; }
            set { request.ConnectionGroupName = value; }
        }

        public System.Net.WebHeaderCollection Headers
        {
            get { return request.Headers; }
            set { request.Headers = value; }
        }

        public System.Net.IWebProxy Proxy
        {
            get { return request.Proxy; }
            set { request.Proxy = value; }
        }

        public System.Version ProtocolVersion
        {
            get { return request.ProtocolVersion; }
            set { request.ProtocolVersion = value; }
        }

        public string ContentType
        {
            get { return request.ContentType; }
            set { request.ContentType = value; }
        }

        public string MediaType
        {
            get { return request.MediaType; }
            set { request.MediaType = value; }
        }

        public string TransferEncoding
        {
            get { return request.TransferEncoding; }
            set { request.TransferEncoding = value; }
        }

        public string Connection
        {
            get { return request.Connection; }
            set { request.Connection = value; }
        }

        public string Accept
        {
            get { return request.Accept; }
            set { request.Accept = value; }
        }

        public string Referer
        {
            get { return request.Referer; }
            set { request.Referer = value; }
        }

        public string UserAgent
        {
            get { return request.UserAgent; }
            set { request.UserAgent = value; }
        }

        public string Expect
        {
            get { return request.Expect; }
            set { request.Expect = value; }
        }

        public System.DateTime IfModifiedSince
        {
            get { return request.IfModifiedSince; }
            set { request.IfModifiedSince = value; }
        }
    }
}

namespace App.Faults {
    
    
    internal class HttpWebResponseAdapter : IWebResponse, System.IDisposable {
        private readonly System.Net.WebResponse response;
        
        public HttpWebResponseAdapter(System.Net.WebResponse response) {
            this.response = response;
        }
        
        public string GetResponseHeader2(string headerName) {
            try {
                return ((System.Net.HttpWebResponse)(response)).GetResponseHeader(headerName);
            }
            catch (System.InvalidCastException ) {
                return ((CustomWebResponse)(response)).GetHeaderValue(headerName);
            }
        }
        
        public System.Net.CookieCollection Cookies {
            get {
                try {
                    return ((System.Net.HttpWebResponse)(response)).Cookies;
                }
                catch (System.InvalidCastException ) {
                    return ((CustomWebResponse)(response)).Cookies;
                }
            }
            set {
                try {
                    ((System.Net.HttpWebResponse)(response)).Cookies = value;
                }
                catch (System.InvalidCastException ) {
                    ((CustomWebResponse)(response)).Cookies = value;
                }
            }
        }
        
        public string ContentEncoding {
            get {
                try {
                    return ((System.Net.HttpWebResponse)(response)).ContentEncoding;
                }
                catch (System.InvalidCastException ) {
                    return ((CustomWebResponse)(response)).ContentEncoding;
                }
            }
        }
        
        public string CharacterSet {
            get {
                try {
                    return ((System.Net.HttpWebResponse)(response)).CharacterSet;
                }
                catch (System.InvalidCastException ) {
                    return System.Net.Http.Headers.MediaTypeHeaderValue.TryParse(((CustomWebResponse)(response)).ContentType, out var mediaType) ? mediaType.CharSet : null;
                }
            }
        }
        
        public string Server {
            get {
                try {
                    return ((System.Net.HttpWebResponse)(response)).Server;
                }
                catch (System.InvalidCastException ) {
                    return ((CustomWebResponse)(response)).Server;
                }
            }
        }
        
        public System.DateTime LastModified {
            get {
                try {
                    return ((System.Net.HttpWebResponse)(response)).LastModified;
                }
                catch (System.InvalidCastException ) {
                    return ((CustomWebResponse)(response)).LastModified;
                }
            }
        }
        
        public System.Net.HttpStatusCode StatusCode {
            get {
                try {
                    return ((System.Net.HttpWebResponse)(response)).StatusCode;
                }
                catch (System.InvalidCastException ) {
                    return ((CustomWebResponse)(response)).StatusCode;
                }
            }
        }
        
        public string StatusDescription {
            get {
                try {
                    return ((System.Net.HttpWebResponse)(response)).StatusDescription;
                }
                catch (System.InvalidCastException ) {
                    return ((CustomWebResponse)(response)).StatusDescription;
                }
            }
        }
        
        public System.Version ProtocolVersion {
            get {
                try {
                    return ((System.Net.HttpWebResponse)(response)).ProtocolVersion;
                }
                catch (System.InvalidCastException ) {
                    return ((CustomWebResponse)(response)).ProtocolVersion;
                }
            }
        }
        
        public string Method {
            get {
                try {
                    return ((System.Net.HttpWebResponse)(response)).Method;
                }
                catch (System.InvalidCastException ) {
                    return ((CustomWebResponse)(response)).Method;
                }
            }
        }
        
        public void Close() {
            response.Close();
        }
        
        public System.IO.Stream GetResponseStream() {
            return response.GetResponseStream();
        }
        
        public bool IsFromCache {
            get {
                return response.IsFromCache;
            }
        }
        
        public bool IsMutuallyAuthenticated {
            get {
                return response.IsMutuallyAuthenticated;
            }
        }
        
        public long ContentLength {
            get {
                return response.ContentLength;
            }
            set {
                response.ContentLength = value;
            }
        }

        public string ContentType {
            get {
                return response.ContentType;
            }
            set {
                response.ContentType = value;
            }
        }

        public System.Uri ResponseUri {
            get {
                return response.ResponseUri;
            }
        }

        public System.Net.WebHeaderCollection Headers {
            get {
                return response.Headers;
            }
        }

        public void Dispose()
        {
            response.Dispose();
        }
    }
}

namespace App.Faults {
    
    
    internal class SlovakDateTimeFormatter {
        private const string DateFormat = "yyyy-MM-ddTHH:mm:ssK";
        
        private const string WindowsTimeZoneId = "Central European Standard Time";
        
        private const string IanaTimeZoneId = "Europe/Bratislava";
        
        private static readonly System.TimeZoneInfo timeZone = GetTimeZone();
        
        public static string FormatDate(System.DateTimeOffset value) {
            return DateTimeOffsetExtensions.ConvertToZone(value, timeZone).ToString(global::Text.StringTable.GetString90(), System.Globalization.CultureInfo.InvariantCulture);
        }
        
        public static System.DateTimeOffset ParseDate(string value) {
            return DateTimeOffsetExtensions.ConvertToZone(System.DateTimeOffset.ParseExact(value, global::Text.StringTable.GetString90(), System.Globalization.CultureInfo.InvariantCulture), timeZone);
        }
        
        private static System.TimeZoneInfo GetTimeZone() {
            return System.TimeZoneInfo.FindSystemTimeZoneById((System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows) ? global::Text.StringTable.GetString92() : global::Text.StringTable.GetString91()));
        }
    }
}

namespace App.Faults {
    
    
    internal static class DateTimeOffsetExtensions {
        public static System.DateTimeOffset ConvertToZone(this System.DateTimeOffset value, System.TimeZoneInfo destinationZone) {
            return System.TimeZoneInfo.ConvertTime(value, destinationZone);
        }
    }
}

namespace App.Faults {
    using WellaLioClient;
    
    
    internal static class UriEnvironmentExtensions {
        public static bool TryGetEnvironment(this System.Uri uri, out WellaLioClient.GarleLiaEnvironment environment) {
            if ((uri == EnvironmentUris.ToEndpointUri(WellaLioClient.GarleLiaEnvironment.Playground))) {
                environment = WellaLioClient.GarleLiaEnvironment.Playground;
                return true;
            }
            if ((uri == EnvironmentUris.ToEndpointUri(WellaLioClient.GarleLiaEnvironment.Production))) {
                environment = WellaLioClient.GarleLiaEnvironment.Production;
                return true;
            }
            environment = WellaLioClient.GarleLiaEnvironment.Production;
            return false;
        }
    }
}

namespace App.Faults {
    using System.Xml;
    using global::Text;

    internal static class XmlRequestBuilder {
        
        public static System.Xml.XmlDocument WrapInEnvelope(System.Xml.XmlDocument document) {
            if ((document == null)) {
                throw new System.ArgumentNullException(StringTable.GetString93());
            }
            System.Xml.XmlDocument result = new System.Xml.XmlDocument();
            XmlDocumentExtensions2.CopyXmlDeclaration(result, document);
            System.Xml.XmlElement envelope = result.CreateElement(StringTable.GetString94(), StringTable.GetString95(), StringTable.GetString60());
            XmlElementExtensions.SetNamespacedAttribute(envelope, SoapConstants.PrimaryXmlNamespace);
            XmlElementExtensions.SetNamespacedAttribute(envelope, SoapConstants.SecondaryXmlNamespace);
            System.Xml.XmlElement header = result.CreateElement(StringTable.GetString94(), StringTable.GetString96(), StringTable.GetString60());
            envelope.AppendChild(header);
            System.Xml.XmlElement body = result.CreateElement(StringTable.GetString94(), StringTable.GetString97(), StringTable.GetString60());
            body.InnerXml = document.DocumentElement.OuterXml;
            envelope.AppendChild(body);
            result.AppendChild(envelope);
            return result;
        }
        
        internal static IWebRequest PostXml(System.Uri uri, System.Xml.XmlDocument document, string soapAction = "") {
            if ((document == null)) {
                throw new System.ArgumentNullException(StringTable.GetString98());
            }
            IWebRequest request = new RequestFactory().CreateRequest(uri);
            if (!(string.IsNullOrEmpty(soapAction))) {
                request.Headers.Add(StringTable.GetString14(), soapAction);
            }
            request.ContentType = StringTable.GetString99();
            request.Accept = StringTable.GetString100();
            request.Method = StringTable.GetString101();
            using (System.IO.Stream stream = request.GetRequestStream()) {
                using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(stream)) {
                    document.DocumentElement.WriteTo(writer);
                }
            }
            return request;
        }
    }
}

namespace App.Faults {
    using global::Text;

    internal static class YearValidator {
        public static void ValidateYear(int year) {
            if ((year != -1)
                        && (year < 2000)) {
                throw new System.ArgumentOutOfRangeException(StringTable.GetString102());
            }
        }
    }
}

namespace App.Faults {
    using System.IO;
    using System.Text;
    
    
    internal sealed class Utf8StringWriter : EncodedStringWriter {
        public Utf8StringWriter() : 
                base(System.Text.Encoding.UTF8) {
        }
    }
}

namespace App.Faults {
    
    
    internal class EncodedStringWriter : System.IO.StringWriter {
        private readonly System.Text.Encoding encoding;
        
        public EncodedStringWriter(System.Text.Encoding encoding) {
            this.encoding = encoding ?? throw new System.ArgumentNullException(global::Text.StringTable.GetString103());
        }
        
        public override sealed System.Text.Encoding Encoding {
            get {
                return encoding;
            }
        }
    }
}

namespace App.Faults {
    
    
    internal static class XmlSerializationHelper {

        internal static System.Text.Encoding DefaultEncoding = System.Text.Encoding.UTF8;

        public static string Serialize<T0>(T0 value, string defaultNamespace) {
            return Serialize(value, typeof(T0), defaultNamespace);
        }
        
        public static string Serialize(object value, System.Type type, string defaultNamespace) {
            return Serialize(value, type, defaultNamespace, DefaultEncoding);
        }
        
        public static string Serialize(object value, System.Type type, string defaultNamespace, System.Text.Encoding encoding)
        {
            using (EncodedStringWriter stringWriter = new EncodedStringWriter(encoding))
            {
                using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(stringWriter))
                {
                    Serialize(writer, value, type, defaultNamespace);
                    return stringWriter.ToString();
                }
            }
        }
        
        public static void Serialize<T0>(System.Xml.XmlWriter writer, T0 value, string defaultNamespace) {
            Serialize(writer, ((object)(value)), typeof(T0), defaultNamespace);
        }
        
        public static void Serialize(System.Xml.XmlWriter writer, object value, System.Type type, string defaultNamespace) {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(type, defaultNamespace);
            serializer.Serialize(writer, value);
        }
        
        public static System.Xml.XmlDocument SerializeToDocument<T0>(T0 value, string defaultNamespace) {
            return SerializeToDocument<T0>(value, defaultNamespace, DefaultEncoding);
        }
        
        public static System.Xml.XmlDocument SerializeToDocument<T0>(T0 value, string defaultNamespace, System.Text.Encoding encoding) {
            return SerializeToDocument(((object)(value)), typeof(T0), defaultNamespace, encoding);
        }
        
        public static System.Xml.XmlDocument SerializeToDocument(object value, System.Type type, string defaultNamespace) {
            return SerializeToDocument(value, type, defaultNamespace, DefaultEncoding);
        }
        
        public static System.Xml.XmlDocument SerializeToDocument(object value, System.Type type, string defaultNamespace, System.Text.Encoding encoding) {
            string xml = Serialize(value, type, defaultNamespace, encoding);
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            document.LoadXml(xml);
            return document;
        }
    }
}

namespace WellaLioClient.Exceptions
{
    using System;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using App.Faults;

    public sealed class GarleLiaFaultException
        : FaultException
    {
        public GarleLiaFaultException() { }
        
        internal GarleLiaFaultException(BufferedMessageFault fault, string action) :
            base(fault, action)
        {
            if (fault is null)
            {
                throw new ArgumentNullException(nameof(fault));
            }
            ErrorCode = fault.Index;
        }

        public GarleLiaFaultException(int errorCode, FaultReason reason, FaultCode code, string action) :
            base(reason, code, action)
        {
            ErrorCode = errorCode;
        }

        private GarleLiaFaultException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            ErrorCode = (int?) info.GetValue(nameof(ErrorCode), typeof(int?));
        }

        public int? ErrorCode { get; }
    }
}

namespace WellaLioClient.Exceptions
{
    using System.Runtime.Serialization;
    using System.ServiceModel;

    /// <summary>
    /// Represents errors that are related to cash register registration.
    /// </summary>
    public class GarleLiaRegistrationException
        : CommunicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GarleLiaRegistrationException" /> class.
        /// </summary>
        public GarleLiaRegistrationException() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GarleLiaRegistrationException" /> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public GarleLiaRegistrationException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GarleLiaRegistrationException" /> class with a specified error message and a
        /// reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">
        /// The exception that is the cause of the current exception. If the <paramref name="innerException" /> parameter
        /// is not a
        /// <see langword="null" />
        /// reference, the current exception is raised in a
        /// <see langword="catch" />
        /// block that handles the inner exception.
        /// </param>
        public GarleLiaRegistrationException(string message, System.Exception innerException) :
            base(message, innerException) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GarleLiaRegistrationException" /> class with serialized data.
        /// </summary>
        /// <param name="info">
        /// The <see cref="SerializationInfo" /> that holds the serialized object data about the exception
        /// being thrown.
        /// </param>
        /// <param name="context">
        /// The <see cref="StreamingContext" /> that contains contextual information about the source or
        /// destination.
        /// </param>
        protected GarleLiaRegistrationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}

namespace WellaLioClient.DTOs
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using App.Faults;

    [Serializable]
    [GeneratedCode("svcutil", "4.6.1055.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class RegisterReceiptRequest : RegisterReceiptRequestCType
    {
    }


    [Serializable]
    [GeneratedCode("svcutil", "4.6.1055.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class RegisterReceiptRequestCType
    {
        private RegisterReceiptRequestHeaderCType headerField;

        private ReceiptDataCType receiptDataField;

        private ValidationCodeCType validationCodeField;

        /// <remarks/>
        [XmlElement(Order = 0)]
        public RegisterReceiptRequestHeaderCType Header
        {
            get { return this.headerField; }
            set { this.headerField = value; }
        }

        /// <remarks/>
        [XmlElement(Order = 1)]
        public ReceiptDataCType ReceiptData
        {
            get { return this.receiptDataField; }
            set { this.receiptDataField = value; }
        }

        /// <remarks/>
        [XmlElement(Order = 2)]
        public ValidationCodeCType ValidationCode
        {
            get { return validationCodeField; }
            set { this.validationCodeField = value; }
        }
    }

    [Serializable]
    [GeneratedCode("svcutil", "4.6.1055.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class RegisterReceiptRequestHeaderCType : HeaderRequestCType
    {
        private bool exceptionField;

        /// <remarks/>
        [XmlAttribute]
        public bool Exception
        {
            get { return this.exceptionField; }
            set { this.exceptionField = value; }
        }
    }


    [Serializable]
    [GeneratedCode("svcutil", "4.6.1055.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    [XmlInclude(typeof(RegisterReceiptRequestHeaderCType))]
    [XmlInclude(typeof(RegisterLocationRequestHeaderCType))]
    public class HeaderRequestCType
    {
        private string uuidField;

        private string requestDateStringField;

        private uint sendingCountField;

        private string swIdField;

        /// <remarks/>
        [XmlAttribute]
        public string Uuid
        {
            get { return this.uuidField; }
            set { this.uuidField = value; }
        }

        /// <remarks/>
        [XmlAttribute("RequestDate")]
        public string RequestDateString
        {
            get { return this.requestDateStringField; }
            set { this.requestDateStringField = value; }
        }

        /// <remarks/>
        [XmlIgnore]
        public System.DateTimeOffset RequestDate
        {
            get { return SlovakDateTimeFormatter.ParseDate(RequestDateString); }
            set { RequestDateString = SlovakDateTimeFormatter.FormatDate(value); }
        }

        /// <remarks/>
        [XmlAttribute]
        public uint SendingCount
        {
            get { return this.sendingCountField; }
            set { this.sendingCountField = value; }
        }

        /// <remarks/>
        [XmlAttribute]
        public string SwId
        {
            get { return this.swIdField; }
            set { this.swIdField = value; }
        }
    }

    [Serializable]
    [GeneratedCode("svcutil", "4.6.1055.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class PhysicalAddressSRCType
    {
        private string municipalityField;

        private string streetNameField;

        private string buildingNumberField;

        private ulong propertyRegistrationNumberField;

        /// <remarks/>
        [XmlAttribute]
        public string Municipality
        {
            get { return this.municipalityField; }
            set { this.municipalityField = value; }
        }

        /// <remarks/>
        [XmlAttribute]
        public string StreetName
        {
            get { return this.streetNameField; }
            set { this.streetNameField = value; }
        }

        /// <remarks/>
        [XmlAttribute]
        public string BuildingNumber
        {
            get { return this.buildingNumberField; }
            set { this.buildingNumberField = value; }
        }

        /// <remarks/>
        [XmlAttribute]
        public ulong PropertyRegistrationNumber
        {
            get { return this.propertyRegistrationNumberField; }
            set { this.propertyRegistrationNumberField = value; }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool PropertyRegistrationNumberSpecified { get; set; }

        private string postalCodeField;

        /// <remarks/>
        [XmlAttribute]
        public string PostalCode
        {
            get { return this.postalCodeField; }
            set { this.postalCodeField = value; }
        }
    }

    [Serializable]
    [GeneratedCode("svcutil", "4.6.1055.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class GpsCType
    {
        private decimal axisXField;

        private decimal axisYField;

        /// <remarks/>
        [XmlAttribute]
        public decimal AxisX
        {
            get { return this.axisXField; }
            set { this.axisXField = value; }
        }

        /// <remarks/>
        [XmlAttribute]
        public decimal AxisY
        {
            get { return this.axisYField; }
            set { this.axisYField = value; }
        }
    }
}
