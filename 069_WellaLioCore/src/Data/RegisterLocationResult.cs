/*
 * Builds a RegisterLocationResult in one of three states: request only, request with a successful
 * response, or request with an error. Create(exchange) reads a stored request/response record pair
 * and delegates to the matching overload. Each overload converts the request through
 * RegisterLocationResultRequest.CreateFromRegistrationRequest.
 */
using System;

namespace WellaLio.Core.Data
{
    public sealed class RegisterLocationResult : RegisterResult
    {
        public RegisterLocationResult(RegisterLocationResultRequest request)
            : base(request)
        {
        }

        public RegisterLocationResult(RegisterLocationResultRequest request, RegisterLocationResultResponse response)
            : base(request, response)
        {
        }

        public RegisterLocationResult(RegisterLocationResultRequest request, GarleLiaError garleLiaError)
            : base(request, garleLiaError)
        {

        }

        /// <summary>
        /// This constructor takes the base request and response types plus an explicit success
        /// flag, and passes them straight to RegisterResult.
        /// </summary>
        public RegisterLocationResult(RegisterResultRequest request, RegisterResultResponse response, GarleLiaError error, bool? isSuccessful)
            : base(request, response, error, isSuccessful)
        {
        }

        /// <summary>
        /// These casts hold only when the stored request and response are the location-specific
        /// types. The constructor that takes base types is the only way to store other types.
        /// </summary>
        public new RegisterLocationResultRequest Request => (RegisterLocationResultRequest)base.Request;
        public new RegisterLocationResultResponse Response => (RegisterLocationResultResponse)base.Response;

        public static RegisterLocationResult Create(LocationRegistrationRequest request)
        {
            if (request == null) throw new ArgumentNullException(App.Text.StringTable.GetString015());

            var result = new RegisterLocationResult(RegisterLocationResultRequest.CreateFromRegistrationRequest(request));

            return result;
        }

        public static RegisterLocationResult Create(LocationRegistrationRequest request, LocationRegistrationResult result)
        {
            if (request == null) throw new ArgumentNullException(App.Text.StringTable.GetString015());
            if (result == null) throw new ArgumentNullException(App.Text.StringTable.GetString176());

            var regRequest = RegisterLocationResultRequest.CreateFromRegistrationRequest(request);
            // From the registration result, only the header's ProcessDate is kept in the response.
            var regResponse = new RegisterLocationResultResponse(result.Header.ProcessDate);

            var regResult = new RegisterLocationResult(regRequest, regResponse);

            return regResult;
        }

        public static RegisterLocationResult Create(LocationRegistrationRequest request, GarleLiaError error)
        {
            if (request == null) throw new ArgumentNullException(App.Text.StringTable.GetString015());
            if (error == null) throw new ArgumentNullException(App.Text.StringTable.GetString100());

            var regRequest = RegisterLocationResultRequest.CreateFromRegistrationRequest(request);

            var regResult = new RegisterLocationResult(regRequest, error);

            return regResult;
        }

        public static RegisterLocationResult Create(LocationRegistrationRecordExchange exchange)
        {
            if (exchange == null) throw new ArgumentNullException(App.Text.StringTable.GetString285());

            RegisterLocationResult result;

            // RequestRecord is dereferenced without a check, so it must be set on every exchange
            // passed in.
            var request = exchange.RequestRecord.Request;

            // Without a response record, the result carries only the request, with neither a
            // response nor an error.
            if (exchange.ResponseRecord != null)
            {
                var response = exchange.ResponseRecord.Response;

                // IsSuccessful decides which branch runs: on success only Result is read, and
                // otherwise only Error is read. Whichever is read must be non-null, or the
                // overload it goes to throws.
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
    }
}
