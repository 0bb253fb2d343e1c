/*
 * Talks to the local fiscal service over HTTP with JSON. Public methods build a relative path and,
 * where needed, a body that CreateRequest serializes with one shared settings object. Receipt
 * registrations wrap the receipt DTO, an optional external id and a print context into one
 * envelope, post it to a path chosen by receipt type, and map the response back to a model.
 * Failing responses are read as problem details and logged before the exception is raised. The
 * single HttpClient is created in the constructor with the base address and timeout, and it lives
 * until Dispose.
 */
using mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Client.Exceptions;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Tavis.UriTemplates;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client
{
    /// <summary>
    /// Typed HTTP client for the local cash-register service; every call goes through Execute,
    /// which turns non-success responses into GarleLiaApiException.
    /// </summary>
    internal class GarleLiaClient : IEKasaClient, IDisposable
    {
        /// <summary>
        /// UTF-8 is used both for request bodies and as the charset advertised in the Accept
        /// header.
        /// </summary>
        private static readonly Encoding DefaultEncoding = Encoding.UTF8;
        private const string DefaultJsonMediaType = "application/json";

        private readonly HttpClient httpClient;
        private readonly ILogger logger;
        /// <summary>
        /// Guards Dispose so that the HttpClient is disposed at most once.
        /// </summary>
        private bool disposedValue;

        public GarleLiaClient(GarleliaFiscalDeviceSettings settings, ILoggerFactory loggerFactory)
        {
            if (settings == null) { throw new ArgumentNullException(nameof(settings)); }
            if (loggerFactory == null) { throw new ArgumentNullException(nameof(loggerFactory)); }

            this.logger = loggerFactory.CreateLogger<GarleLiaClient>();

            // Created once here and reused for every serialize and deserialize call.
            JsonSerializerSettings = CreateJsonSerializerSettings();

            // ResponseTimeout is read as milliseconds: a setting of 30000 gives a 30-second
            // HttpClient timeout.
            var timeout = TimeSpan.FromMilliseconds(settings.ResponseTimeout);
            httpClient = new HttpClient()
            {
                BaseAddress = GetServerUri(settings.Server),
                Timeout = timeout
            };
            // Every request then sends Accept: application/json; charset=utf-8.
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue(DefaultJsonMediaType)
                {
                    CharSet = DefaultEncoding.WebName
                }
            );
        }

        /// <summary>
        /// Appends the api segment with exactly one slash, so a setting ending in "host" or "host/"
        /// both become "host/api/". The trailing slash matters because relative paths such as
        /// "v1/storage/info" are resolved against the base address and would replace a last segment
        /// that lacked one.
        /// </summary>
        private Uri GetServerUri(String serverSetting)
        {
            var endingPart = serverSetting.EndsWith("/", StringComparison.InvariantCultureIgnoreCase)
                ? "api/"
                : "/api/";

            return new Uri(serverSetting + endingPart, UriKind.Absolute);
        }


        private JsonSerializerSettings CreateJsonSerializerSettings()
        {
            // Dates are read and written in local time to the second, with the zone offset written
            // by K. Enums travel as their names instead of numbers.
            return new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Local,
                DateFormatString = "yyyy'-'MM'-'dd'T'HH':'mm':'ssK",
                Converters =
                {
                    new StringEnumConverter()
                }
            };
        }

        private JsonSerializerSettings JsonSerializerSettings { get; }

        /// <summary>
        /// No body is sent and no response body is read; only the status is checked.
        /// </summary>
        public async Task OpenDrawerAsync(CancellationToken cancellationToken)
        {
            var request = CreateRequest(HttpMethod.Post, $"v1/printers/open_drawer");
            await Execute(request, cancellationToken)
                .ConfigureAwait(false);
        }

        public Task PrintNonfiscalRecordAsync(string text, CancellationToken cancellationToken)
        {
            // Null and empty text are both rejected before any request is built.
            if (String.IsNullOrEmpty(text))
            {
                throw new ArgumentException("Value can not be empty.", nameof(text));
            }

            var payload = new TextPrintContextDTO
            {
                Text = text
            };
            return PrintNonfiscalRecordAsync(payload, cancellationToken);
        }

        public Task PrintNonfiscalRecordWithHeaderAsync(ORPCode cashRegisterCode, String text, CancellationToken cancellationToken)
        {
            if (cashRegisterCode == null)
            {
                throw new ArgumentNullException(nameof(cashRegisterCode));
            }
            if (String.IsNullOrEmpty(text))
            {
                throw new ArgumentException("Value can not be empty.", nameof(text));
            }

            // The header variant differs only in sending the cash register code alongside the
            // text.
            var payload = new TextPrintContextDTO
            {
                CashRegisterCode = (String)cashRegisterCode,
                Text = text
            };
            return PrintNonfiscalRecordAsync(payload, cancellationToken);
        }

        private Task PrintNonfiscalRecordAsync(TextPrintContextDTO payload, CancellationToken cancellationToken)
        {
            var request = CreateRequest(HttpMethod.Post, $"v1/printers/print", payload);
            return Execute(request, cancellationToken);
        }

        public async Task PrintRecordCopyAsync(ReceiptId id, CancellationToken cancellationToken)
        {
            if (id == null)
            {
                throw new ArgumentNullException(nameof(id));
            }

            // Template variables left unset are omitted from the query. This call yields
            // print_copy?cashRegisterCode=…&year=…&month=…&receiptNumber=…, with no externalId or
            // id.
            var urlTemplate = new UriTemplate("v1/requests/receipts/print_copy{?cashRegisterCode,year,month,receiptNumber,externalId,id}");
            var endpointUrl = urlTemplate
                .AddParameter("cashRegisterCode", id.CashRegisterCode)
                .AddParameter("year", id.Year)
                .AddParameter("month", id.Month)
                .AddParameter("receiptNumber", id.Number)
                .Resolve();

            var request = CreateRequest(HttpMethod.Post, endpointUrl);
            await Execute(request, cancellationToken)
                .ConfigureAwait(false);
        }

        public async Task PrintRecordCopyByExternalIdAsync(ORPCode cashRegisterCode, String externalId, CancellationToken cancellationToken)
        {
            // Null and empty ids are both rejected here.
            if (String.IsNullOrEmpty(externalId))
            {
                throw new ArgumentNullException(nameof(externalId));
            }

            var urlTemplate = new UriTemplate("v1/requests/receipts/print_copy{?cashRegisterCode,year,month,receiptNumber,externalId,id}");
            // Identifies the receipt by register code and external id only; the remaining template
            // variables drop out of the query.
            var endpointUrl = urlTemplate
                .AddParameter("cashRegisterCode", cashRegisterCode)
                .AddParameter("externalId", externalId)
                .Resolve();

            var request = CreateRequest(HttpMethod.Post, endpointUrl);
            await Execute(request, cancellationToken)
                .ConfigureAwait(false);
        }

        public async Task PrintRecordCopyByIdAsync(ORPCode cashRegisterCode, Guid id, CancellationToken cancellationToken)
        {
            // Here the copy is located by register code and the receipt's Guid id.
            var urlTemplate = new UriTemplate("v1/requests/receipts/print_copy{?cashRegisterCode,year,month,receiptNumber,externalId,id}");
            var endpointUrl = urlTemplate
                .AddParameter("cashRegisterCode", cashRegisterCode)
                .AddParameter("id", id)
                .Resolve();

            var request = CreateRequest(HttpMethod.Post, endpointUrl);
            await Execute(request, cancellationToken)
                .ConfigureAwait(false);
        }

        public Task<RegisterReceiptResult> RegisterReceiptAsync(CashRegisterReceipt receipt, String externalId, CancellationToken cancellationToken)
        {
            if (receipt == null)
            {
                throw new ArgumentNullException(nameof(receipt));
            }

            // Passing no print context makes the shared overload fall back to a default POS print
            // context.
            var data = new CashRegisterReceiptDTO(receipt);
            return RegisterReceiptAsync(data, externalId, null, cancellationToken);
        }

        public Task<RegisterReceiptResult> RegisterReceiptAsync(CashRegisterReceipt receipt, String externalId, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken)
        {
            if (receipt == null)
            {
                throw new ArgumentNullException(nameof(receipt));
            }

            var receiptDTO = new CashRegisterReceiptDTO(receipt);
            var printContextDTO = new RegisterReceiptPrintContextDTO(printContext);
            return RegisterReceiptAsync(receiptDTO, externalId, printContextDTO, cancellationToken);
        }

        public Task<RegisterReceiptResult> RegisterReceiptAsync(InvalidReceipt receipt, String externalId, CancellationToken cancellationToken)
        {
            // A null receipt is not checked here; it reaches the DTO constructor chain, which
            // contains the null check.
            var receiptDTO = new InvalidReceiptDTO(receipt);
            return RegisterReceiptAsync(receiptDTO, externalId, null, cancellationToken);
        }

        public Task<RegisterReceiptResult> RegisterReceiptAsync(InvalidReceipt receipt, String externalId, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken)
        {
            var receiptDTO = new InvalidReceiptDTO(receipt);
            var printContextDTO = new RegisterReceiptPrintContextDTO(printContext);
            return RegisterReceiptAsync(receiptDTO, externalId, printContextDTO, cancellationToken);
        }

        public Task<RegisterReceiptResult> RegisterReceiptAsync(DepositReceipt receipt, CancellationToken cancellationToken)
        {
            // Deposit and withdraw receipts are registered without an external id and with the
            // default print context.
            var receiptDTO = new DepositReceiptDTO(receipt);
            return RegisterReceiptAsync(receiptDTO, null, null, cancellationToken);
        }

        public Task<RegisterReceiptResult> RegisterReceiptAsync(WithdrawReceipt receipt, CancellationToken cancellationToken)
        {
            var receiptDTO = new WithdrawReceiptDTO(receipt);
            return RegisterReceiptAsync(receiptDTO, null, null, cancellationToken);
        }

        /// <summary>
        /// Shared path for all receipt kinds, so every public overload ends here with a DTO already
        /// built.
        /// </summary>
        private async Task<RegisterReceiptResult> RegisterReceiptAsync(ReceiptBaseDTO receiptDTO, String externalId, RegisterReceiptPrintContextDTO printContextDTO, CancellationToken cancellationToken)
        {
            if (receiptDTO == null)
            {
                throw new ArgumentNullException(nameof(receiptDTO));
            }

            if (printContextDTO == null)
            {
                // CreatePos(null) supplies the print context used whenever a caller gives none.
                var printContext = RegisterReceiptPrintContext.CreatePos(null);
                printContextDTO = new RegisterReceiptPrintContextDTO(printContext);
            }

            var requestDTO = new RegisterReceiptRequestDTO
            {
                Data = receiptDTO,
                ExternalId = externalId
            };

            var dto = new RegisterReceiptRequestContextDTO
            {
                Print = printContextDTO,
                Request = requestDTO
            };

            // The path comes from the ReceiptType the DTO carries, so a type without a mapping
            // fails here, before anything is sent.
            var url = GetRegisterReceiptUrl(receiptDTO.ReceiptType);
            var request = CreateRequest(HttpMethod.Post, url, dto);
            var response = await Execute<RegisterReceiptResultDTO>(request, cancellationToken)
                .ConfigureAwait(false);
            return response.ToModel();
        }

        private static String GetRegisterReceiptUrl(ReceiptType receiptType)
        {
            var pathPart = GetReceiptUrlPathPart(receiptType);
            return $"v1/requests/receipts/{pathPart}";
        }

        /// <summary>
        /// ReceiptType.Deposit, for example, gives "deposit" and the full path
        /// "v1/requests/receipts/deposit". Any value outside the seven cases throws
        /// NotImplementedException.
        /// </summary>
        private static String GetReceiptUrlPathPart(ReceiptType receiptType)
        {
            switch (receiptType)
            {
                case ReceiptType.CashRegister:
                    return "cash_register";
                case ReceiptType.Invalid:
                    return "invalid";
                case ReceiptType.Invoice:
                    return "invoice";
                case ReceiptType.InvoiceParagon:
                    return "invoice_paragon";
                case ReceiptType.Paragon:
                    return "paragon";
                case ReceiptType.Deposit:
                    return "deposit";
                case ReceiptType.Withdraw:
                    return "withdraw";
            }
            throw new NotImplementedException("Mapping to url for given receipt type is not implemented.");
        }

        public async Task<RegisterReceiptResult> GetReceiptRegistrationResultAsync(String externalId, CancellationToken cancellationToken)
        {
            // Null, empty and whitespace-only ids are rejected.
            if (String.IsNullOrWhiteSpace(externalId))
            {
                throw new ArgumentException("Invalid external id", nameof(externalId));
            }

            // The id is escaped so that characters such as "&" or spaces cannot break the query
            // string.
            var url = $"v1/requests/receipts?externalId={Uri.EscapeDataString(externalId)}";

            var request = CreateRequest(HttpMethod.Get, url);
            var response = await Execute<RegisterReceiptResultDTO[]>(request, cancellationToken)
                .ConfigureAwait(false);
            // The server answers with an array; the first entry is used, and an empty array yields
            // null instead of an exception.
            return response.FirstOrDefault()?.ToModel();
        }

        public async Task<StorageInfo> GetStorageInfoAsync(CancellationToken cancellationToken)
        {
            var request = CreateRequest(HttpMethod.Get, $"v1/storage/info");
            var response = await Execute<StorageInfoDTO>(request, cancellationToken)
                .ConfigureAwait(false);
            return response.ToModel();
        }

        #region Http client helper methods

        /// <summary>
        /// Creates a request without a body; the URL is relative to the base address set in the
        /// constructor.
        /// </summary>
        private HttpRequestMessage CreateRequest(HttpMethod method, String url)
        {
            return new HttpRequestMessage(method, url);
        }

        private HttpRequestMessage CreateRequest(HttpMethod method, String url, Object payload)
        {
            var content = Serialize(payload);
            return new HttpRequestMessage(method, url)
            {
                Content = content
            };
        }

        /// <summary>
        /// Used where the response body is not needed; only the status is checked.
        /// </summary>
        private async Task Execute(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var response = await httpClient
                .SendAsync(request, cancellationToken)
                .ConfigureAwait(false);

            await EnsureSuccessStatusCodeAsync(response)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Checks the status first, then reads the body as T with the shared JSON settings.
        /// </summary>
        private async Task<T> Execute<T>(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var response = await httpClient
                .SendAsync(request, cancellationToken)
                .ConfigureAwait(false);

            return await ProcessResponse<T>(response)
                .ConfigureAwait(false);
        }

        private async Task<T> ProcessResponse<T>(HttpResponseMessage response)
        {
            if (response == null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            await EnsureSuccessStatusCodeAsync(response)
                .ConfigureAwait(false);

            return await DeserializeAsync<T>(response.Content)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Turns a non-success response into a GarleLiaApiException and returns silently on
        /// success.
        /// </summary>
        private async Task EnsureSuccessStatusCodeAsync(HttpResponseMessage response)
        {
            if (response == null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            if (!response.IsSuccessStatusCode)
            {
                // A null ContentLength means the length is unknown, which also counts as a body to
                // read; only an explicit zero skips parsing.
                if (response.Content != null && response.Content.Headers.ContentLength != 0)
                {
                    // A 400 response is read as ValidationProblemDetails so its per-field errors
                    // can be logged; other statuses use plain ProblemDetails.
                    var problemDetailsType = response.StatusCode == System.Net.HttpStatusCode.BadRequest
                               ? typeof(ValidationProblemDetails)
                               : typeof(ProblemDetails);
                    // A body that deserializes to null would throw a NullReferenceException at the
                    // logging step instead of an GarleLiaApiException.
                    var problemDetails = (ProblemDetails)await DeserializeAsync(response.Content, problemDetailsType).ConfigureAwait(false);
                    LogProblemDetails(problemDetails);

                    // Message precedence is Detail, then Title, then the HTTP reason phrase. A
                    // body with only the title "Bad input" gives "Bad input".
                    throw new GarleLiaApiException(problemDetails.Detail ?? problemDetails.Title ?? response.ReasonPhrase, problemDetails);
                }

                // Without a body, the reason phrase, such as "Not Found", is the whole message and
                // ProblemDetails stays null.
                throw new GarleLiaApiException(response.ReasonPhrase);
            }
        }

        private void LogProblemDetails(ProblemDetails problemDetails)
        {
            if (problemDetails == null)
            {
                throw new ArgumentNullException(nameof(problemDetails));
            }

            var message = $"Portos garleLia API returned non-success response: '{problemDetails?.Detail ?? problemDetails?.Title}'";
            var logMessage = new StringBuilder(message);

            // For validation failures each field gets its own line, such as "Amount: must be
            // positive; required", with that field's messages joined by "; ".
            if (problemDetails is ValidationProblemDetails validationProblemDetails)
            {
                logMessage.AppendLine();
                foreach (var kv in validationProblemDetails.Errors)
                {
                    logMessage.AppendLine($"{kv.Key}: " + String.Join("; ", kv.Value));
                }
            }

            // The whole text, field lines included, goes out as one error entry.
            logger.LogError(logMessage.ToString());
        }

        private async Task<T> DeserializeAsync<T>(HttpContent content)
        {
            return (T)await DeserializeAsync(content, typeof(T)).ConfigureAwait(false);
        }

        /// <summary>
        /// Reads the whole body as a string before parsing it. The same settings as for requests
        /// apply, so local dates and named enums are expected.
        /// </summary>
        private async Task<Object> DeserializeAsync(HttpContent content, Type type)
        {
            var contentString = await content.ReadAsStringAsync().ConfigureAwait(false);
            return JsonConvert.DeserializeObject(contentString, type, JsonSerializerSettings);
        }

        private HttpContent Serialize(Object payload)
        {
            var serialized = JsonConvert.SerializeObject(payload, JsonSerializerSettings);
            // The resulting Content-Type header is application/json; charset=utf-8.
            return new StringContent(serialized, DefaultEncoding, DefaultJsonMediaType);
        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// Dispose pattern without a finalizer: only a call with disposing set releases the
        /// HttpClient, and later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    httpClient.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
