/*
 * Carries the four parts of a receipt identifier between HTTP model binding and the domain
 * ReceiptId: the constructor copies them out of a ReceiptId, and ToModel builds a new one. Each
 * property is BindRequired and limited by data annotations, so missing or out-of-range values are
 * reported in model state.
 */
using System.ComponentModel.DataAnnotations;
using FluentValidation;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using WellaLio;

namespace WellaLio.API.DTOs
{
    public sealed class ReceiptIdDTO
    {
        public ReceiptIdDTO()
        {
        }
        
        public ReceiptIdDTO(ReceiptId receiptId)
        {
            if (receiptId is null)
                throw new ArgumentNullException(nameof(receiptId));

            CashRegisterCode = receiptId.CashRegisterCode;
            Year = receiptId.Year;
            Month = receiptId.Month;
            ReceiptNumber = receiptId.Number; 
        }

        /// <summary>
        /// Only 16 or 17 ASCII digits pass; any other length or character fails.
        /// </summary>
        [BindRequired]
        [RegularExpression("^[0-9]{16,17}$")]
        public string CashRegisterCode { get; set; } = null!;

        [BindRequired]
        [Range(2019, 9999)]
        public int Year { get; set; }

        [BindRequired]
        [Range(1, 12)]
        public int Month { get; set; }

        /// <summary>
        /// Zero fails, so valid numbers start at 1 and may use the full uint range.
        /// </summary>
        [BindRequired]
        [Range(1, UInt32.MaxValue)]
        public uint ReceiptNumber { get; set; }

        /// <summary>
        /// Copies the properties as they stand; the annotation limits hold only if model validation
        /// has already run.
        /// </summary>
        public ReceiptId ToModel()
        {
            return new ReceiptId(
                cashRegisterCode: CashRegisterCode,
                year: Year,
                month: Month,
                number: ReceiptNumber
            );
        }
    }
}
