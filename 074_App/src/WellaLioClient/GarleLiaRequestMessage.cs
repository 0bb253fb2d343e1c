/*
 * Posts a request document and turns the reply into a GarleLiaResponseMessage or an exception.
 * GetResponseAsync builds the document with ToXmlDocument, posts it through XmlRequestBuilder, and
 * on success checks the reply through ResponseValidationCallback, which by default verifies the
 * signature and certificate subject. On failure, CreateOutcome and TryMapWebException turn HTTP
 * 400, certain 500 faults, status 499 and timeouts into a response or a specific exception. Any
 * other exception is thrown again as the same object.
 */
using App.Faults;
using Text;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http.Headers;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using exceptions = WellaLioClient.Exceptions;

namespace WellaLioClient
{
    /// <summary>
    /// Outgoing request that posts its document to Uri and turns the answer, or the failure, into
    /// an GarleLiaResponseMessage or an exception.
    /// </summary>
    public sealed class GarleLiaRequestMessage : GarleLiaMessage
    {
        #region Private fields

        private readonly Uri _uri;
        /// <summary>
        /// When this is null, ValidateGarleLiaMessage skips validation and every reply document is
        /// accepted.
        /// </summary>
        private ResponseMessageValidationHandler _responseValidationCallback;
        private int _timeout = 2000;

        #endregion

        #region Constructors

        /// <summary>
        /// All three constructors install the signature check by default, and callers can replace
        /// or clear it through ResponseValidationCallback.
        /// </summary>
        internal GarleLiaRequestMessage() => 
            ResponseValidationCallback = OnSignedGarleLiaResponseValidation;

        internal GarleLiaRequestMessage(Uri uri)
        {
            _uri = uri ?? throw new ArgumentNullException(StringTable.GetString8());
            ResponseValidationCallback = OnSignedGarleLiaResponseValidation;
        }

        internal GarleLiaRequestMessage(Uri uri, XmlDocument document) : base(document)
        {
            _uri = uri ?? throw new ArgumentNullException(StringTable.GetString8());
            ResponseValidationCallback = OnSignedGarleLiaResponseValidation;
        }

        #endregion

        #region Public properties

        public Uri Uri => _uri;

        public ResponseMessageValidationHandler ResponseValidationCallback
        {
            get => _responseValidationCallback;
            set => _responseValidationCallback = value;
        }

        /// <summary>
        /// Timeout (in milliseconds) for response from server. Default value is 2 seconds.
        /// </summary>
        public int Timeout
        {
            get => _timeout;
            set
            {
                YearValidator.ValidateYear(value);
                _timeout = value;
            }
        }
        #endregion

        public async Task<GarleLiaResponseMessage> GetResponseAsync(CancellationToken cancellationToken)
        {
            XmlDocument document = ToXmlDocument();

            var webRequest = XmlRequestBuilder.PostXml(Uri, document, StringTable.GetString3());
            // If the call fails with a WebException whose status is Timeout, TryMapWebException
            // turns it into TimeoutException.
            webRequest.Timeout = Timeout;

            return await GetResponseAsync(webRequest, cancellationToken).ConfigureAwait(false);
        }

        private async Task<GarleLiaResponseMessage> GetResponseAsync(IWebRequest webRequest, CancellationToken cancellationToken)
        {
            if (webRequest == null)
            {
                throw new ArgumentNullException(StringTable.GetString11());
            }
            
            // Elapsed time is traced on both paths. It runs until the response arrives or until
            // the failure, and excludes reading and validating the body.
            var stopwatch = Stopwatch.StartNew();
            try
            {
                // The response is disposed when the block ends, after ReadXmlDocument has fully
                // loaded the body.
                using (var webResponse = await webRequest.SendAsync(cancellationToken).ConfigureAwait(false))
                {
                    stopwatch.Stop();
                    Trace.TraceInformation(StringTable.GetString131(), Uri.OriginalString, stopwatch.ElapsedMilliseconds);
                    XmlDocument responseDocument = webResponse.ReadXmlDocument();

                    // Validation runs before the response object exists. A failure here is caught
                    // below and, since it is not a WebException, is thrown again unchanged.
                    ValidateGarleLiaMessage(responseDocument);
                    return new GarleLiaResponseMessage(responseDocument);
                }
            }
            catch (Exception ex)
            {
                stopwatch.Stop();
                Trace.TraceInformation(StringTable.GetString132(), Uri.OriginalString, stopwatch.ElapsedMilliseconds);
                RequestOutcome result = CreateOutcome(ex);
                if (result.HasException())
                {
                    throw result.GetException();
                }
                else
                {
                    // Reached only for a 400 reply, the one mapping that yields a response rather
                    // than an exception.
                    return result.GetResponse();
                }
            }
        }

        internal RequestOutcome CreateOutcome(Exception exception)
        {
            WebException webException = exception as WebException;
            // A WebException that TryMapWebException cannot map, and every other exception type,
            // become an outcome that carries the original exception.
            if (webException != null && TryMapWebException(webException, out RequestOutcome returnResult))
            {
                return returnResult;
            }

            return new RequestOutcome(exception);
        }

        internal bool TryMapWebException(WebException exception, out RequestOutcome returnResult)
        {
            returnResult = null;
            if (exception == null)
            {
                return false;
            }

            // Only the ProtocolError and Timeout statuses are examined, so statuses such as
            // ConnectFailure fall through to false.
            if (exception.Status == WebExceptionStatus.ProtocolError)
            {
                // The error response is disposed after mapping, and a null from ResponseExtractor
                // skips all three status branches and ends in false.
                using (IWebResponse httpWebResponse = ResponseExtractor.GetResponse(exception))
                {
                    // A 400 carries a normal service reply, so it is validated and returned as a
                    // successful outcome. A validation failure here escapes TryMapWebException as
                    // its own exception.
                    if (httpWebResponse != null && httpWebResponse.StatusCode == HttpStatusCode.BadRequest)
                    {
                        var responseDocument = httpWebResponse.ReadXmlDocument();
                        ValidateGarleLiaMessage(responseDocument);
                        var response = new GarleLiaResponseMessage(responseDocument);

                        returnResult = new RequestOutcome(response);
                        return true;
                    }
                    else if (httpWebResponse != null &&  httpWebResponse.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        XmlDocument responseDocument;
                        // The 500 body skips the validation callback. A body that is not XML by
                        // content type, or that is XML but not a fault, leaves the result false,
                        // so the original WebException is thrown.
                        if (TryGetXmlDocument(httpWebResponse, out responseDocument))
                        {
                            // The fault exception is built before the response wrapper is
                            // disposed.
                            using (var response = new GarleLiaResponseMessage(responseDocument))
                            {
                                if (response.IsFault)
                                {
                                    // Only a fault with error code -1 becomes an
                                    // GarleLiaFaultException; any other 500 stays unmapped.
                                    if (response.GetBody().Index == -1)
                                    {
                                        exceptions::GarleLiaFaultException exception2 = response.CreateFaultException();
                                        returnResult = new RequestOutcome(exception2);
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    else if (httpWebResponse !=null && (int)httpWebResponse.StatusCode == 499)
                    {
                        string responseDetails;
                        // The body is read only for logging. Any failure while reading it is
                        // logged and swallowed, so a 499 always maps to
                        // GarleLiaRegistrationException with the WebException as its inner
                        // exception.
                        try
                        {
                            responseDetails = GetResponseDetails(httpWebResponse);
                            Trace.TraceWarning(StringTable.GetString110(), responseDetails);
                        }
                        catch (Exception retrieveResponseDetailsException)
                        {
                            Trace.TraceWarning(StringTable.GetString111(), retrieveResponseDetailsException.Message, Environment.NewLine, retrieveResponseDetailsException.StackTrace);
                        }
                        var registrationException = new exceptions::GarleLiaRegistrationException(StringTable.GetString112(), exception);
                        returnResult = new RequestOutcome(registrationException);
                        return true;
                    }
                }
            }
            else if (exception.Status == WebExceptionStatus.Timeout)
            {
                // A Timeout status needs no response body and keeps the WebException as the inner
                // exception.
                var ex = new TimeoutException(StringTable.GetString113(), exception);
                returnResult = new RequestOutcome(ex);
                return true;
            }

            return false;
        }

        private static bool TryGetXmlDocument(IWebResponse httpWebResponse, out XmlDocument document)
        {
            if (httpWebResponse == null)
            {
                throw new ArgumentNullException(StringTable.GetString114());
            }

            MediaTypeHeaderValue mediaType;
            // The body is parsed only when Content-Type parses and MediaTypeChecker accepts it. A
            // missing or unparseable header returns false without reading.
            if (MediaTypeHeaderValue.TryParse(httpWebResponse.ContentType, out mediaType) && MediaTypeChecker.IsXmlMediaType(mediaType))
            {
                document = httpWebResponse.ReadXmlDocument();
                return true;
            }

            document = null;
            return false;
        }

        private static string GetResponseDetails(IWebResponse httpWebResponse)
        {
            if (httpWebResponse == null)
            {
                throw new ArgumentNullException(StringTable.GetString114());
            }

            MediaTypeHeaderValue mediaType;
            // When Content-Type parses but names a different media type the method throws. When it
            // does not parse, mediaType stays null and reading continues.
            if (MediaTypeHeaderValue.TryParse(httpWebResponse.ContentType, out mediaType) && mediaType.MediaType != StringTable.GetString115())
            {
                throw new FormatException(StringTable.GetString116());
            }

            // The charset comes from Content-Type first, then ContentEncoding, else UTF-8. For
            // example, charset=utf-16 decodes as UTF-16 whatever ContentEncoding says, and an
            // unknown name throws.
            string contentEncodingCharset = mediaType?.CharSet ?? httpWebResponse.ContentEncoding;
            Encoding contentEncoding = !string.IsNullOrEmpty(contentEncodingCharset) ? Encoding.GetEncoding(contentEncodingCharset) : Encoding.UTF8;

            using (Stream stream = httpWebResponse.GetResponseStream())
            using (StreamReader contentTypeMessageReader = new StreamReader(stream, contentEncoding))
            {
                return contentTypeMessageReader.ReadToEnd();
            }
        }

        private void ValidateGarleLiaMessage(XmlDocument document)
        {
            ResponseValidationCallback?.Invoke(document);
        }

        private void OnSignedGarleLiaResponseValidation(XmlDocument document)
        {
            bool verified;
            X509Certificate2 responseCertificate = null;
            try
            {
                // The signature result is kept and combined with the subject checks below through
                // &=, so both must pass.
                verified = SoapSignatureHelper.VerifySignature(document, out responseCertificate);
                GarleLiaEnvironment environment;
                // The environment is recovered from Uri rather than stored, so a Uri that matches
                // neither endpoint ends as FormatException.
                if (!UriEnvironmentExtensions.TryGetEnvironment(Uri, out environment))
                {
                    throw new InvalidOperationException(StringTable.GetString117());
                }

                // A null responseCertificate makes this line throw, which also ends as
                // FormatException.
                var responseSubject = new KeyValueMultiMap(responseCertificate.Subject);

                // Production requires three subject key-value pairs and Playground requires two,
                // and the first two pairs are the same in both. All values come from StringTable.
                switch (environment)
                {
                    case GarleLiaEnvironment.Production:
                        verified &= responseSubject.Contains(StringTable.GetString118(), StringTable.GetString119())
                            && responseSubject.Contains(StringTable.GetString120(), StringTable.GetString121())
                            && responseSubject.Contains(StringTable.GetString122(), StringTable.GetString123());
                        break;

                    case GarleLiaEnvironment.Playground:
                        verified &= responseSubject.Contains(StringTable.GetString118(), StringTable.GetString119())
                            && responseSubject.Contains(StringTable.GetString120(), StringTable.GetString121());
                        break;

                    default:
                        throw new NotSupportedException();
                }
            }
            catch (Exception innerException)
            {
                throw new FormatException(StringTable.GetString124(), innerException);
            }
            finally
            {
                // The certificate is disposed on every path, since only its Subject is needed.
                responseCertificate?.Dispose();
            }
            

            // This runs after finally, so a false result from either the signature or the subject
            // checks throws SecurityException rather than FormatException.
            if (!verified)
            {
                throw new SecurityException(StringTable.GetString125());
            }
        }

        /// <summary>
        /// Each constructor sets exactly one field, and HasException tests the exception field to
        /// decide which one the caller reads.
        /// </summary>
        internal sealed class RequestOutcome
        {
            private readonly GarleLiaResponseMessage _response;
            private readonly Exception _exception;

            public RequestOutcome(GarleLiaResponseMessage response)
            {
                _response = response;
            }

            public RequestOutcome(Exception exception)
            {
                _exception = exception;
            }

            public GarleLiaResponseMessage GetResponse() => _response;
            public Exception GetException() => _exception;
            public bool HasException() => GetException() != null;
        }
    }
}
