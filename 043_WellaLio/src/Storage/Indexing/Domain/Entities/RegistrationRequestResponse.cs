/*
 * Flattens a registration request and its optional response into one object of settable
 * properties, with the response part nullable so a request without a response fits the same shape.
 * ToRegistrationRequestEntry builds the request subtype chosen by RequestType and builds the
 * response only when ResponseId has a value. It then links the two both ways and converts the
 * request into an entry. Request and response each become a Receipt or Location subtype, and any
 * other type throws NotImplementedException.
 */
namespace WellaLio.Storage.Indexing.Domain.Entities
{
    using WellaLio.Core.Data;
    using WellaLio.Storage.Indexing.Domain;
    using System;

    internal sealed class RegistrationRequestResponse
    {
        #region Request

        public int RequestId { get; set; }

        public uint RequestAddress { get; set; }

        public uint RequestBlocksCount { get; set; }

        public long RequestDate { get; set; }

        public string RequestORP { get; set; }

        public RegistrationType RequestType { get; set; }

        public string RequestInternalId { get; set; }

        public string RequestExternalId { get; set; }

        public string RequestUUID { get; set; }

        public string RequestOriginUUID { get; set; }

        public uint RequestSendingCount { get; set; }

        public bool? RequestIsProcessed { get; set; }

        /// <summary>
        /// Read only when RequestType is Receipt, and then the receipt number, month and year must
        /// all hold values, since their Value is taken.
        /// </summary>
        public uint? RequestReceiptNumber { get; set; }

        public byte? RequestReceiptNumberMonth { get; set; }

        public ushort? RequestReceiptNumberYear { get; set; }

        #endregion

        #region Response

        /// <summary>
        /// Acts as the presence flag for the whole response: when it has a value, ResponseType,
        /// address, blocks count, date and IsProcessed must have values too.
        /// </summary>
        public int? ResponseId { get; set; }

        public uint? ResponseAddress { get; set; }

        public uint? ResponseBlocksCount { get; set; }

        public long? ResponseDate { get; set; }

        public string ResponseORP { get; set; }

        public RegistrationType? ResponseType { get; set; }

        public string ResponseRequestUUID { get; set; }

        public bool? ResponseIsProcessed { get; set; }

        #endregion

        public RegistrationRequestEntry ToRegistrationRequestEntry()
        {
            var request = ToRegistrationRequest();
            var response = ResponseId.HasValue ? ToRegistrationResponse() : null;

            if (response != null)
            {
                // Links both directions before conversion so each object can reach the other.
                request.Response = response;
                response.Request = request;
            }

            return request.ToRegistrationRequestEntry(true);
        }

        private RegistrationRequest ToRegistrationRequest()
        {
            RegistrationRequest request;

            // For a receipt, a null receipt number, month or year makes Value throw
            // InvalidOperationException.
            if (RequestType == RegistrationType.Receipt)
            {
                request = new ReceiptRegistrationRequest
                {
                    ReceiptNumber = RequestReceiptNumber.Value,
                    ReceiptNumberMonth = RequestReceiptNumberMonth.Value,
                    ReceiptNumberYear = RequestReceiptNumberYear.Value
                };
            }
            else if (RequestType == RegistrationType.Location)
            {
                request = new LocationRegistrationRequest();
            }
            else
            {
                throw new NotImplementedException();
            }

            // Fields shared by all request types are copied only after the subtype has been
            // chosen.
            request.Id = RequestId;
            request.Address = RequestAddress;
            request.BlocksCount = RequestBlocksCount;
            request.Date = RequestDate;
            request.CashRegisterCode = RequestORP;
            request.InternalId = RequestInternalId;
            request.ExternalId = RequestExternalId;
            request.UUID = RequestUUID;
            request.OriginUUID = RequestOriginUUID;
            request.SendingCount = RequestSendingCount;
            request.IsProcessed = RequestIsProcessed;

            return request;
        }

        private RegistrationResponse ToRegistrationResponse()
        {
            RegistrationResponse response;

            // ResponseType.Value throws InvalidOperationException when the type is null, even
            // though ResponseId was set.
            if (ResponseType.Value == RegistrationType.Receipt)
            {
                response = new ReceiptRegistrationResponse { };
            }
            else if (ResponseType.Value == RegistrationType.Location)
            {
                response = new LocationRegistrationResponse { };
            }
            else
            {
                throw new NotImplementedException();
            }

            response.Id = ResponseId.Value;
            response.Address = ResponseAddress.Value;
            response.BlocksCount = ResponseBlocksCount.Value;
            response.Date = ResponseDate.Value;
            // The two string fields are copied as they are and may be null, unlike the nullable
            // value fields read through Value.
            response.CashRegisterCode = ResponseORP;
            response.RequestUUID = ResponseRequestUUID;
            response.IsProcessed = ResponseIsProcessed.Value;

            return response;
        }
    }
}
