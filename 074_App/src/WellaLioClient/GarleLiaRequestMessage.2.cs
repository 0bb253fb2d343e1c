using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using FaultDetails;
using JetBrains.Annotations;
using WellaLioClient.Exceptions;
using static Text.StringTable;

namespace WellaLioClient
{
    /// <summary>
    /// One signed request to a fixed URI. Sends it and turns the reply into a validated response
    /// message.
    /// </summary>
    public sealed class GarleLiaRequestMessage : GarleLiaMessage
    {
        private readonly Uri uri;
        /// <summary>
        /// Milliseconds, passed to HttpWebRequest.Timeout.
        /// </summary>
        private int timeout = 2000;
        private ResponseMessageValidationHandler validationHandler;

        internal GarleLiaRequestMessage(Uri uri, XmlDocument document)
          : base(document)
        {
            this.uri = uri ?? throw new ArgumentNullException(GetString14());
        }

        public Uri Uri => this.uri;

        public ResponseMessageValidationHandler ResponseValidationCallback
        {
            get => this.validationHandler;
            set => this.validationHandler = value;
        }

        public int Timeout
        {
            get => this.timeout;
            set
            {
                Validation.ValidateYear(value);
                this.timeout = value;
            }
        }

        public async Task<GarleLiaResponseMessage> GetResponseAsync(CancellationToken cancellationToken)
        {
            var document = this.ToXmlDocument();

            var request = SoapEnvelopeBuilder.CreateRequest(this.Uri, document, GetString83());
            // Timeout is read once here, so a change while a send is running does not affect it.
            request.Timeout = this.Timeout;

            return await PerformRequestAsync(request, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="ArgumentNullException"><paramref name="request"/> is <c>null</c>.</exception>
        /// <exception cref="WebException">An error occurred while making the HTTP request to the Uri property, when making the request, or when retrieving the response stream.</exception>
        /// <exception cref="ProtocolViolationException">The Uri property is HTTP and the HttpWebRequest.Method property is GET or HEAD and HasEntityBody property is <c>true</c> and SendChunked property is <c>false</c> and the ContentLength property is less than or equal to -1.-or- The Uri property is HTTP and the HttpWebRequest.Method property is GET or HEAD and SendChunked property is <c>false</c> and the ContentLength property is less than or equal to -1.-or- The Uri property is HTTP and the HttpWebRequest.Method property is not GET or HEAD and the HttpWebRequest.SendChunked property is <c>false</c> and the ContentLength property is less than zero.</exception>
        /// <exception cref="InvalidOperationException">The GetResponse method has already been called; this is not valid when in HttpContinueDelegate mode.-or- HttpWebRequest.GetRequestStream has already been called for this instance.-or-The Timeout property is less than or equal to zero and is not equal to Infinite.</exception>
        /// <exception cref="OperationCanceledException">The token has requested cancellation.</exception>
        private async Task<GarleLiaResponseMessage> PerformRequestAsync([NotNull] HttpWebRequest request, CancellationToken cancellationToken)
        {
            if (request == null)
            {
                throw new ArgumentNullException(GetString26());
            }

            // Elapsed time is traced for success and failure alike.
            var sw = Stopwatch.StartNew();
            try
            {
                using (var response = await request.GetResponseAsync(cancellationToken).ConfigureAwait(false) as HttpWebResponse)
                {
                    sw.Stop();
                    Trace.TraceInformation(GetString133(), this.Uri.OriginalString, sw.ElapsedMilliseconds);

                    var document = ReadResponse(response);

                    // A validation failure thrown here falls into the catch below. It is traced as
                    // a failure and rethrown unchanged.
                    this.OnValidateDocument(document);

                    return new GarleLiaResponseMessage(document);
                }
            }
            catch (Exception ex)
            {
                sw.Stop();
                Trace.TraceInformation(GetString134(), this.Uri.OriginalString, sw.ElapsedMilliseconds);

                // HTTP error statuses arrive as a WebException with status ProtocolError and the
                // response attached.
                if (ex is WebException wex && wex.Response is HttpWebResponse hwr && wex.Status == WebExceptionStatus.ProtocolError)
                {
                    // A 400 reply still carries an XML body. It is read, validated and returned
                    // like a success instead of being thrown.
                    if (hwr.StatusCode == HttpStatusCode.BadRequest)
                    {
                        var document = ReadResponse(hwr);

                        this.OnValidateDocument(document);

                        return new GarleLiaResponseMessage(document);
                    }
                    else
                    {
                        // Other status codes log the body and then fail. Status 499 gets its own
                        // message.
                        OnErrorResponse(hwr);
                        throw new GarleLiaRegistrationException((int)hwr.StatusCode == 499 ?
                                                             GetString136() :
                                                             GetString135(), ex);
                    }
                }
                // Timeouts surface as TimeoutException. Anything else, including cancellation, is
                // rethrown as is.
                if (ex is WebException wex1 && wex1.Status == WebExceptionStatus.Timeout)
                {
                    throw new TimeoutException(GetString137(), ex);
                }
                throw;
            }
        }

        /// <exception cref="ArgumentNullException"><paramref name="response"/> is <c>null</c>.</exception>
        private void OnErrorResponse([NotNull]HttpWebResponse response)
        {
            if (response == null)
            {
                throw new ArgumentNullException(GetString127());
            }

            // Only bodies of this one content type are logged. Read errors are swallowed so that
            // the caller still throws its status-based exception.
            if (response.ContentType == GetString128())
            {
                try
                {
                    using (var stream = response.GetResponseStream())
                    using (var sr = new StreamReader(stream))
                    {
                        var content = sr.ReadToEnd();
                        Trace.TraceWarning(GetString129(), content);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// With no callback set, every reply is accepted.
        /// </summary>
        private void OnValidateDocument(XmlDocument document)
        {
            this.ResponseValidationCallback?.Invoke(document);
        }

        /// <exception cref="ArgumentNullException"><paramref name="response"/> is <c>null</c>.</exception>
        private XmlDocument ReadResponse(HttpWebResponse response)
        {
            if (response == null)
            {
                throw new ArgumentNullException(GetString130());
            }

            using (Stream stream = response.GetResponseStream())
            {
                var document = new XmlDocument();
                // With no resolver, DTDs and external entities referenced by the reply are not
                // fetched.
                document.XmlResolver = null;
                document.Load(stream);

                return document;
            }
        }
    }
}
