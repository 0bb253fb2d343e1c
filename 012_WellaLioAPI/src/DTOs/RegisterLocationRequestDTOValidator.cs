/*
 * Empty generic base for location request validators; it adds no rules to
 * RegisterRequestDTOValidator.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    public abstract class RegisterLocationRequestDTOValidator<T> : RegisterRequestDTOValidator<T> where T : RegisterLocationRequestDTO
    {
        protected RegisterLocationRequestDTOValidator()
        {
        }
    }
}
