/*
 * Carries the year, month and number of a receipt, copied from a ReceiptNumberId. Unlike
 * ReceiptIdDTO, it has no validation attributes and no conversion back to the model.
 */
using System.ComponentModel.DataAnnotations;
using FluentValidation;
using Microsoft.AspNetCore.Mvc;
using WellaLio;

namespace WellaLio.API.DTOs
{
    public sealed class ReceiptNumberIdDTO
    {
        public ReceiptNumberIdDTO()
        {
        }
        
        public ReceiptNumberIdDTO(ReceiptNumberId receiptNumberId)
        {
            Year = receiptNumberId.Year;
            Month = receiptNumberId.Month;
            ReceiptNumber = receiptNumberId.Number; 
        }
        
        public int Year { get; set; }

        public int Month { get; set; }

        public uint ReceiptNumber { get; set; }
    }
}
