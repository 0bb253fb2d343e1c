/*
 * Stores a registration warning as its integer code and message, and rebuilds the warning from
 * these two values.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio.Storage.DTOs
{
    internal sealed class RegistrationResultWarningDTO
    {
        public RegistrationResultWarningDTO()
        {
            
        }

        public RegistrationResultWarningDTO(
            RegistrationResultWarning model)
        {
            if (model == default(RegistrationResultWarning))
            {
                throw new ArgumentNullException(nameof(model));
            }

            Code = model.Code;
            Message = model.Message;
        }

        public int Code { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Code and Message are passed back unchanged; a null Message stays null.
        /// </summary>
        public RegistrationResultWarning ToRegistrationResultWarning()
            => new RegistrationResultWarning(Code, Message);
    }
}
