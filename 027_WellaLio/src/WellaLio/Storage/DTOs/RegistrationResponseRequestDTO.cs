/*
 * Stores the request UUID of a response as text and parses it back into a Guid when the domain
 * object is rebuilt.
 */
using System;

namespace WellaLio.Storage.DTOs
{
    internal sealed class RegistrationResponseRequestDTO
    {
        public RegistrationResponseRequestDTO()
        {
            
        }

        public RegistrationResponseRequestDTO(
            RegistrationResponseRequest model)
        {
            if (model == default(RegistrationResponseRequest))
            {
                throw new ArgumentNullException(nameof(model));
            }

            UUID = model.UUID.ToString();
        }

        public string UUID { get; set; }

        /// <summary>
        /// A null UUID gives Guid.Empty; any other text goes to Guid.Parse, which throws a
        /// FormatException on text that is not a GUID.
        /// </summary>
        internal RegistrationResponseRequest ToRegistrationResponseRequest()
            => new RegistrationResponseRequest(UUID == default ? default : Guid.Parse(UUID));
    }
}
