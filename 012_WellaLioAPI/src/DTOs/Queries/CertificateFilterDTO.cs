/*
 * Query input holding one cash register code, checked by its attribute and copied into a
 * CertificateFilter by ToModel.
 */
using WellaLio.API.Validators;

namespace WellaLio.API.DTOs.Queries
{
    public sealed class CertificateFilterDTO
    {
        [CashRegisterCode]
        public string CashRegisterCode { get; set; }


        internal CertificateFilter ToModel() =>
            new()
            {
                CashRegisterCode = CashRegisterCode,
            };
    }
}
