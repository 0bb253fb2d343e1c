/*
 * Keeps a registration response with its creation date, its raw text and the request it answers,
 * and checks at construction that they belong together. When the response has a Result, that
 * header's RequestUUID must equal the request's UUID, or an ArgumentException is thrown; a
 * response without a Result skips the check.
 */
using System;

namespace WellaLio.Core.Data.Records
{
    public abstract class RegistrationResponseRecord : Record
    {
        #region Fields

        private readonly DateTimeOffset createDateField;
        private readonly RegistrationResponseRequest requestField;
        private readonly string rawResponseField;
        private readonly RegistrationResponse responseField;

        #endregion

        #region Constructors

        protected RegistrationResponseRecord(DateTimeOffset createDate, RegistrationResponseRequest request, RegistrationResponse response, string rawResponse)
        {
            createDateField = createDate;
            responseField = response ?? throw new ArgumentNullException(nameof(response));
            rawResponseField = rawResponse ?? throw new ArgumentNullException(nameof(rawResponse));
            // All three null checks come before the UUID comparison, so request is known to be
            // non-null when its UUID is read.
            requestField = request ?? throw new ArgumentNullException(nameof(request));

            if (response != null && response.Result != null)
            {
                // For example, a response whose result header carries one UUID, paired with a
                // request built from a different UUID, throws with RequestUUIDMismatch.
                if (response.Result.Header.RequestUUID != request.UUID)
                {
                    throw new ArgumentException(Strings.RequestUUIDMismatch, nameof(response));
                }
            }
        }

        #endregion

        #region Properties

        public RegistrationResponseRequest Request
        {
            get { return requestField; }
        }

        public RegistrationResponse Response
        {
            get { return responseField; }
        }

        public string RawResponse
        {
            get { return rawResponseField; }
        }

        #endregion

        #region Public properties

        public override DateTimeOffset CreateDate
        {
            get { return createDateField; }
        }

        #endregion
    }
}
