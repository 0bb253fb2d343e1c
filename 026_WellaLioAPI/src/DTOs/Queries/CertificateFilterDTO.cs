/*
 * Carries an optional cash register code for a certificate query, converts it to a
 * CertificateFilter, and validates the code only when one is supplied.
 */
using FluentValidation;

namespace WellaLio.API.DTOs.Queries
{
    public sealed class CertificateFilterDTO
    {
        public string? CashRegisterCode { get; set; }

        public CertificateFilter ToCertificateFilter()
        {
            return new CertificateFilter()
            {
                CashRegisterCode = (ORPCode)CashRegisterCode
            };
        }
    }

    public sealed class CertificateFilterDTOValidator : AbstractValidator<CertificateFilterDTO>
    {
        public CertificateFilterDTOValidator()
        {
            // The whole rule sits inside When, so a null code produces no error and reaches
            // ToCertificateFilter as a null string for the ORPCode cast.
            When(x => x.CashRegisterCode != null, () =>
            {
                RuleFor(x => x.CashRegisterCode)
                    .Cascade(CascadeMode.Stop)
                    .Must(ORPCode.IsValid);
            });
        }
    }
}
