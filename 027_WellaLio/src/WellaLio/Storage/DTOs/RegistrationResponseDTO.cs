/*
 * Base for stored registration responses. It holds only an optional error, which derived classes
 * pair with their own result.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio.Storage.DTOs
{
    internal abstract class RegistrationResponseDTO
    {
        public RegistrationResponseDTO()
        {
            
        }

        public RegistrationResponseDTO(
            RegistrationResponse model)
        {
            if (model == default(RegistrationResponse))
            {
                throw new ArgumentNullException(nameof(model));
            }

            // No error leaves Error null, which derived conversions use to tell a success from a
            // failure.
            if (model.Error != default)
            {
                Error = new GarleLiaErrorDTO(model.Error);
            }
        }

        public GarleLiaErrorDTO Error { get; set; }
    }
}
