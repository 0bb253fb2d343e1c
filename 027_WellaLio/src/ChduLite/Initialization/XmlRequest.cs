/*
 * Posts a prepared SOAP document to an endpoint and turns the reply into a ResponseEnvelope.
 * SendAsync builds the HTTP request with the configured timeout. SendRequestAsync times and traces
 * the call, then runs the validation callback, which by default checks the reply's signature and
 * signer claims for that endpoint. Any failure goes through ToOutcome: some WebExceptions become
 * either an envelope to return or a specific exception to throw, and every other exception is
 * thrown again as it was caught.
 */
using Annotations;
using Assertions;
using Messages;
using WellaLioClient;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http.Headers;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using VatRates;

namespace ChduLite.Initialization
{
    internal sealed class XmlRequest : SoapEnvelopeReader
    {
        private readonly Uri? requestUri;
        /// <summary>
        /// Invoked on each reply before it is wrapped. When null, replies are accepted without
        /// validation because ValidateResponse uses a null-conditional call.
        /// </summary>
        private ResponseValidator? apiResponseValidationCallback;
        private int timeout = 2000;

        /// <summary>
        /// Leaves the URI unset, so Uri returns null for instances built this way.
        /// </summary>
        internal XmlRequest()
        {
            // The default validator is VerifyResponse. Callers may replace it or set it to null.
            this.ResponseValidationCallback = new ResponseValidator(this.VerifyResponse);
        }

        internal XmlRequest(Uri requestUri)
        {
            this.requestUri = requestUri ?? throw new ArgumentNullException(Strings.bU());
            this.ResponseValidationCallback = new ResponseValidator(this.VerifyResponse);
        }

        internal XmlRequest(Uri requestUri, XmlDocument payload) : base(payload)
        {
            this.requestUri = requestUri ?? throw new ArgumentNullException(Strings.bU());
            this.ResponseValidationCallback = new ResponseValidator(this.VerifyResponse);
        }

        public Uri Uri => this.requestUri!;

        public ResponseValidator? ResponseValidationCallback
        {
            get => this.apiResponseValidationCallback;
            set => this.apiResponseValidationCallback = value;
        }

        public int Timeout
        {
            get => this.timeout;
            set
            {
                PortValidator.ValidatePort(value);
                this.timeout = value;
            }
        }

        /// <summary>
        /// Builds a new HTTP request on every call, so the same object can be sent more than once.
        /// Timeout is read at send time, so a change applies to the next send.
        /// </summary>
        public async Task<ResponseEnvelope> SendAsync(CancellationToken cancellationToken)
        {
            XmlDocument payload = this.CloneDocument();
            HttpRequest request = XmlRequests.CreatePostRequest(this.Uri, payload, null);

            request.Timeout = this.Timeout;

            ResponseEnvelope result = await this.SendRequestAsync(request, cancellationToken)
                                                .ConfigureAwait(continueOnCapturedContext: false);
            return result;
        }

        private async Task<ResponseEnvelope> SendRequestAsync(HttpRequest request, CancellationToken cancellationToken)
        {
            if (request is null)
            {
                throw new ArgumentNullException(Strings.ab());
            }

            ResponseEnvelope result;
            // Measures the round trip so both the success trace and the failure trace report
            // elapsed milliseconds.
            var stopwatch = Stopwatch.StartNew();

            try
            {
                using HttpResponse response = await AsyncRequestExtensions.SendRequestAsync(request, cancellationToken)
                                                                          .ConfigureAwait(continueOnCapturedContext: false);
                stopwatch.Stop();

                Trace.TraceInformation(Strings.vQ(), this.Uri.OriginalString, stopwatch.ElapsedMilliseconds);

                // Validation runs before the envelope is built. A failed signature check throws
                // inside the try, reaches the catch, and, not being a WebException, is thrown
                // again unchanged.
                XmlDocument contentDocument = XmlMessageExtensions.ToXmlDocument(response);
                this.ValidateResponse(contentDocument);

                result = new ResponseEnvelope(contentDocument);
            }
            catch (Exception ex)
            {
                stopwatch.Stop();

                Trace.TraceInformation(Strings.vq(), this.Uri.OriginalString, stopwatch.ElapsedMilliseconds, ex.Message, Environment.NewLine, ex.StackTrace);

                var handlerResult = this.ToOutcome(ex);

                // Mapping either yields an exception to throw or an envelope to return. For
                // example, an HTTP 400 reply comes back as a normal envelope whose fault the
                // caller reads.
                if (handlerResult.HasError)
                {
                    throw handlerResult.Error!;
                }

                result = handlerResult.Message!;
            }

            return result;
        }

        /// <summary>
        /// Only WebExceptions are mapped. Anything else, or a WebException TryMapWebException
        /// declines, is wrapped unchanged so the caller throws the original exception object again.
        /// </summary>
        internal OperationOutcome ToOutcome(Exception exception)
        {
            if (exception is WebException webException)
            {
                if (this.TryMapWebException(webException, out OperationOutcome? result))
                {
                    return result!;
                }
            }

            OperationOutcome result2 = new OperationOutcome(exception);

            return result2;
        }

        /// <summary>
        /// Handles four cases. A protocol error with status 400 returns the validated body as an
        /// envelope. Status 500 with an XML fault whose error code is -1 becomes a fault exception.
        /// Status 499 becomes a registration exception. A timeout becomes a TimeoutException. Every
        /// other case returns false.
        /// </summary>
        internal bool TryMapWebException(WebException exception, out OperationOutcome? result)
        {
            result = null;

            if (exception is null)
            {
                return false;
            }

            if (exception.Status == WebExceptionStatus.ProtocolError)
            {
                using HttpResponse responseMessage = WebExceptionExtensions.ToHttpResponse(exception);

                if (responseMessage is not null)
                {
                    if (responseMessage.StatusCode == HttpStatusCode.BadRequest)
                    {
                        XmlDocument payload = XmlMessageExtensions.ToXmlDocument(responseMessage);

                        // Validation failure here is not remapped. It escapes from the catch block
                        // in SendRequestAsync as thrown.
                        this.ValidateResponse(payload);

                        var error = new ResponseEnvelope(payload);
                        result = new OperationOutcome(error);

                        return true;
                    }

                    if (responseMessage.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        // A 500 reply without an XML content type is not read and falls through to
                        // return false.
                        if (TryReadXmlPayload(responseMessage, out XmlDocument? faultAsPayload))
                        {
                            using var fault = new ResponseEnvelope(faultAsPayload!);

                            if (fault.IsFault)
                            {
                                // Only error code -1 is mapped. Another code, a missing code, or a
                                // non-fault body leaves the original WebException to be thrown
                                // again.
                                if ((int?)fault.FaultContext.ErrorCode == -1)
                                {
                                    GarleLiaFaultException faultError = fault.CreateFaultException();

                                    result = new OperationOutcome(faultError);

                                    return true;
                                }
                            }
                        }
                    }

                    // Status 499 is cast because HttpStatusCode has no named member for it.
                    if (responseMessage.StatusCode == (HttpStatusCode)499)
                    {
                        // The body is read only for the warning trace. Any failure while reading
                        // it, including an unexpected media type or unknown charset, is itself
                        // traced and does not stop the mapping.
                        try
                        {
                            string stringResult = ReadContentAsString(responseMessage);
                            Trace.TraceWarning(Strings.pY(), stringResult);
                        }
                        catch (Exception deserializeException)
                        {
                            Trace.TraceWarning(Strings.py(), deserializeException.Message, Environment.NewLine, deserializeException.StackTrace);
                        }

                        // Keeps the original WebException as the inner exception.
                        var registrationException = new GarleLiaRegistrationException(Strings.pZ(), exception);
                        result = new OperationOutcome(registrationException);

                        return true;
                    }
                }
            }
            else if (exception.Status == WebExceptionStatus.Timeout)
            {
                var timeoutException = new TimeoutException(Strings.pz(), exception);
                result = new OperationOutcome(timeoutException);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false without touching the body when the Content-Type header does not parse or
        /// is not an XML media type.
        /// </summary>
        private static bool TryReadXmlPayload(HttpResponse response, out XmlDocument? payload)
        {
            if (response is null)
            {
                throw new ArgumentNullException(Strings.QA());
            }

            if (MediaTypeHeaderValue.TryParse(response.ContentType, out MediaTypeHeaderValue? mediaType) &&
                ContentTypeValidator.IsXmlMediaType(mediaType))
            {
                payload = XmlMessageExtensions.ToXmlDocument(response);
                return true;
            }

            payload = null;
            return false;
        }

        /// <summary>
        /// Throws FormatException when the header parses to a media type other than the expected
        /// one. If the header does not parse, reading continues with the content encoding or the
        /// default.
        /// </summary>
        private static string ReadContentAsString(HttpResponse response)
        {
            if (response is null)
            {
                throw new ArgumentNullException(Strings.QA());
            }

            if (MediaTypeHeaderValue.TryParse(response.ContentType, out MediaTypeHeaderValue? mediaType) &&
                mediaType.MediaType != Strings.Qa())
            {
                throw new FormatException(Strings.QB());
            }

            // Charset order is the Content-Type charset, then the response's content encoding,
            // then UTF-8. Encoding.GetEncoding throws for an unknown name.
            string? charSet = mediaType?.CharSet ?? response.ContentEncoding;
            Encoding encoding = !string.IsNullOrEmpty(charSet) ? Encoding.GetEncoding(charSet) : Encoding.UTF8;

            using Stream stream = response.GetResponseStream();
            using StreamReader reader = new StreamReader(stream, encoding);

            return reader.ReadToEnd();
        }

        private void ValidateResponse(XmlDocument responseDocument)
        {
            this.ResponseValidationCallback?.Invoke(responseDocument);
        }

        /// <summary>
        /// The default validator checks the signature against the endpoint that this.Uri maps to.
        /// </summary>
        private void VerifyResponse(XmlDocument responseDocument)
        {
            VerifySignature(this.Uri, responseDocument);
        }

        /// <summary>
        /// The endpoint is resolved first and outside the try, so an unknown URI throws
        /// InvalidOperationException directly. Inside the try, any exception, including the one for
        /// an endpoint kind without rules, is rethrown as FormatException. A well-formed reply that
        /// fails the checks throws SecurityException.
        /// </summary>
        internal static void VerifySignature(Uri requestUri, XmlDocument responseDocument)
        {
            bool result;
            SigningCertificate? cert = null;

            if (!UriMapper.TryParseEndpoint(requestUri, out EndpointKind endpoint))
            {
                throw new InvalidOperationException(Strings.Qb());
            }

            try
            {
                result = SignedXmlService.VerifySignature(responseDocument, out cert);
                // Claims are read from the subject of the certificate that verified the signature
                // and are combined with the signature result.
                CertificateClaims st = CertificateClaims.FromString(cert?.Subject);

                switch (endpoint)
                {
                    case EndpointKind.Production:
                        // Production requires all three claims with the expected values.
                        // Playground2 requires only the first two.
                        result &= st.Exists(OidRegistry.FirstOid, Strings.QC(), null) &&
                                  st.Exists(OidRegistry.SecondOid, Strings.dd(), null) &&
                                  st.Exists(OidRegistry.ThirdOid, Strings.Qc(), null);
                        break;
                    case EndpointKind.Playground2:
                        result &= st.Exists(OidRegistry.FirstOid, Strings.QC(), null) &&
                                  st.Exists(OidRegistry.SecondOid, Strings.dd(), null);
                        break;
                    default:
                        throw new InvalidOperationException(Strings.QD());
                }
            }
            catch (Exception ex)
            {
                throw new FormatException(Strings.Qd(), ex);
            }

            if (!result)
            {
                throw new SecurityException(Strings.QE());
            }
        }

        /// <summary>
        /// Carries either an envelope to return or an exception to throw. HasError depends only on
        /// whether the exception is set, so a value built from an envelope never reports an error.
        /// </summary>
        internal sealed class OperationOutcome
        {
            private readonly ResponseEnvelope? result;
            private readonly Exception? error;

            public OperationOutcome(ResponseEnvelope result)
            {
                this.result = result;
            }

            public OperationOutcome(Exception error)
            {
                this.error = error;
            }

            public ResponseEnvelope? Message => this.result;

            public Exception? Error => this.error;

            public bool HasError => this.Error is not null;
        }
    }
}
