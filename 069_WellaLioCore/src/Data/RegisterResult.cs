/*
 * Holds the outcome of sending a register request. It keeps the request plus either a response on
 * success, an error on failure, or neither while the outcome is unknown. Derived types pick the
 * state through the protected constructors, which all pass through one validating constructor.
 */
using System;

namespace WellaLio.Core.Data
{
    public abstract class RegisterResult
    {
        private readonly RegisterResultRequest _request;
        private readonly bool? _isSuccessful;
        private readonly RegisterResultResponse _response;
        private readonly GarleLiaError _error;

        /// <summary>
        /// IsSuccessful stays null here, because default for bool? is null, so neither a response
        /// nor an error is required.
        /// </summary>
        protected RegisterResult(RegisterResultRequest request)
            : this(request, null, null, default)
        {

        }

        protected RegisterResult(RegisterResultRequest request, RegisterResultResponse response)
            : this(request, response, null, true)
        {

        }

        protected RegisterResult(RegisterResultRequest request, GarleLiaError error)
            : this(request, null, error, false)
        {

        }

        /// <summary>
        /// A request is always required. A true flag requires a response and a false flag requires
        /// an error, while null requires neither; the other argument is stored as passed.
        /// </summary>
        protected RegisterResult(RegisterResultRequest request, RegisterResultResponse response, GarleLiaError error, bool? isSuccessful)
        {
            _request = request ?? throw new ArgumentNullException(nameof(request));

            if (isSuccessful == true && response == null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            if (isSuccessful == false && error == null)
            {
                throw new ArgumentNullException(nameof(error));
            }

            _response = response;
            _error = error;
            _isSuccessful = isSuccessful;
        }

        public RegisterResultRequest Request => _request;

        /// <summary>
        /// Response is guaranteed non-null only when this is true, and Error only when it is false.
        /// </summary>
        public bool? IsSuccessful => _isSuccessful;

        public RegisterResultResponse Response => _response;

        public GarleLiaError Error => _error;
    }
}
