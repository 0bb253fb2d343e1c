/*
 * Base for stored response records. It keeps the creation date, the raw response text and the UUID
 * of the request that was answered.
 */
using System;

namespace WellaLio.Storage.DTOs
{
    internal abstract class RegistrationResponseRecordDTO
    {
        public RegistrationResponseRecordDTO()
        {
            
        }

        public RegistrationResponseRecordDTO(
            RegistrationResponseRecord model)
        {
            if (model == default(RegistrationResponseRecord))
            {
                throw new ArgumentNullException(nameof(model));
            }

            CreateDate = model.CreateDate;
            // The request reference is always wrapped, so the nested DTO constructor receives
            // model.Request whatever its value.
            Request = new RegistrationResponseRequestDTO(model.Request);
            RawResponse = model.RawResponse;
        }

        public DateTimeOffset CreateDate { get; set; }

        public RegistrationResponseRequestDTO Request { get; set; }

        public string RawResponse { get; set; }
    }
}
