/*
 * Abstract base for receipt request validators. It adds no rules, so derived validators get the
 * inherited ExternalId check plus their own.
 */
using FluentValidation;

namespace WellaLio.API.DTOs
{
    public abstract class RegisterReceiptRequestDTOValidator<T> : RegisterRequestDTOValidator<T>
        where T : RegisterReceiptRequestDTO
    {
        protected RegisterReceiptRequestDTOValidator()
            : base()
        {
        }
    }
}
