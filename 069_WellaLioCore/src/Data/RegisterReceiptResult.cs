/*
 * Builds a RegisterReceiptResult for a receipt registration that is only sent, succeeded or
 * failed. It accepts a stored request/response exchange, a bare request, or a request with a
 * client response, and each ends in the private Create overloads. Those overloads convert the
 * request through RegisterReceiptResultRequest.FromRequest. They then either convert the result
 * through RegisterReceiptResultResponse.FromResult or keep the error.
 */
using System;

namespace WellaLio.Core.Data
{
    public sealed class RegisterReceiptResult : RegisterResult
    {
        public RegisterReceiptResult(RegisterReceiptResultRequest request)
            : base(request)
        {
        }

        public RegisterReceiptResult(RegisterReceiptResultRequest request, RegisterReceiptResultResponse response)
            : base(request, response)
        {
        }

        public RegisterReceiptResult(RegisterReceiptResultRequest request, GarleLiaError garleLiaError)
            : base(request, garleLiaError)
        {
        }

        public RegisterReceiptResult(RegisterResultRequest request, RegisterResultResponse response, GarleLiaError error, bool? isSuccessful)
            : base(request, response, error, isSuccessful)
        {
        }

        /// <summary>
        /// These casts hold only when the stored request and response are the receipt-specific
        /// types. The public constructor that takes base types is the only way to store other
        /// types.
        /// </summary>
        public new RegisterReceiptResultRequest Request => (RegisterReceiptResultRequest)base.Request;
        public new RegisterReceiptResultResponse Response => (RegisterReceiptResultResponse)base.Response;

        public static RegisterReceiptResult Create(ReceiptRegistrationRecordExchange exchange)
        {
            if (exchange == null) throw new ArgumentNullException(App.Text.StringTable.GetString285());

            RegisterReceiptResult result;

            // RequestRecord is dereferenced without a check, so every exchange passed in must
            // carry one.
            var request = exchange.RequestRecord.Request;

            // Without a response record, the result holds only the request and no response or
            // error.
            if (exchange.ResponseRecord != null)
            {
                var response = exchange.ResponseRecord.Response;

                // On success only Result is read, and otherwise only Error is read. A null value
                // in the branch taken throws ArgumentNullException in the private overload.
                if (response.IsSuccessful)
                {
                    result = Create(request, response.Result);
                }
                else
                {
                    result = Create(request, response.Error);
                }
            }
            else
            {
                result = Create(request);
            }

            return result;
        }

        public static RegisterReceiptResult Create(ReceiptRegistrationRequest request)
        {
            if (request == null) throw new ArgumentNullException(App.Text.StringTable.GetString015());

            return new RegisterReceiptResult(RegisterReceiptResultRequest.FromRequest(request));
        }

        /// <summary>
        /// Client response overload: a failure is unwrapped to its GarleLiaError before the result is
        /// built.
        /// </summary>
        public static RegisterReceiptResult Create(ReceiptRegistrationRequest request, IEKasaClientResponse<ReceiptRegistrationResult> response)
        {
            if (request == null) throw new ArgumentNullException(App.Text.StringTable.GetString015());
            if (response == null) throw new ArgumentNullException(App.Text.StringTable.GetString166());

            // IsSuccessful alone decides the branch. On failure, response.Error must be non-null
            // or this line throws NullReferenceException, and a null inner GarleLiaError throws
            // ArgumentNullException in the private overload.
            if (!response.IsSuccessful)
            {
                return Create(request, response.Error.GarleLiaError);
            }

            return Create(request, response.Result);
        }

        /// <summary>
        /// The private overloads repeat the null checks because Create(exchange) passes values read
        /// from records, which are not checked on the way in.
        /// </summary>
        private static RegisterReceiptResult Create(ReceiptRegistrationRequest request, ReceiptRegistrationResult result)
        {
            if (request == null) throw new ArgumentNullException(App.Text.StringTable.GetString015());
            if (result == null) throw new ArgumentNullException(App.Text.StringTable.GetString176());

            var regRequest = RegisterReceiptResultRequest.FromRequest(request);
            var regResponse = RegisterReceiptResultResponse.FromResult(result);

            var regResult = new RegisterReceiptResult(regRequest, regResponse);

            return regResult;
        }

        private static RegisterReceiptResult Create(ReceiptRegistrationRequest request, GarleLiaError error)
        {
            if (request == null) throw new ArgumentNullException(App.Text.StringTable.GetString015());
            if (error == null) throw new ArgumentNullException(App.Text.StringTable.GetString100());

            var regRequest = RegisterReceiptResultRequest.FromRequest(request);

            var regResult = new RegisterReceiptResult(regRequest, error);

            return regResult;
        }
    }
}
