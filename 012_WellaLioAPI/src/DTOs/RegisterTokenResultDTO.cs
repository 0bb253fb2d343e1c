/*
 * Base for typed token results, holding the ProcessDate taken from the result header, to which
 * subclasses add their own data.
 */
using System;

namespace WellaLio.API.DTOs
{
    public abstract class RegisterTokenResultDTO
    {
        protected RegisterTokenResultDTO() { }

        protected RegisterTokenResultDTO(RegistrationResult result)
        {
            if (result is null) throw new ArgumentNullException(nameof(result));
            ProcessDate = result.Header.ProcessDate;
        }

        public DateTimeOffset ProcessDate { get; set; }
    }
}
