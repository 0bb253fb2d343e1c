/*
 * Maps a receipt registration response to and from storage form. The base class holds any error,
 * and this class adds an optional result. Converting back requires exactly one of the two to be
 * present.
 */
using System;

namespace WellaLio.Storage.DTOs
{
    internal sealed class ReceiptRegistrationResponseDTO : RegistrationResponseDTO
    {
        public ReceiptRegistrationResponseDTO()
        {

        }

        public ReceiptRegistrationResponseDTO(
            ReceiptRegistrationResponse model)
            : base(model)
        {
            // A missing result leaves Result null, which ToReceiptRegistrationResponse later
            // treats as "no result".
            if (model.Result != default)
            {
                Result = new ReceiptRegistrationResultDTO(model.Result);
            }
        }

        public ReceiptRegistrationResultDTO Result { get; set; }

        /// <summary>
        /// Result only gives a success response, Error only gives an error response, and both or
        /// neither throw InvalidOperationException.
        /// </summary>
        public ReceiptRegistrationResponse ToReceiptRegistrationResponse()
        {
            if (Result != default && Error != default)
            {
                throw new InvalidOperationException("Cannot compose ReceiptRegistrationResponse with both Result and Error properties.");
            }
            else if (Result != default)
            {
                return new ReceiptRegistrationResponse(Result.ToReceiptRegistrationResult());
            }
            else if (Error != default)
            {
                return new ReceiptRegistrationResponse(Error.ToGarleLiaError());
            }

            throw new InvalidOperationException("Cannot compose ReceiptRegistrationResponse with no data.");
        }
    }
}
