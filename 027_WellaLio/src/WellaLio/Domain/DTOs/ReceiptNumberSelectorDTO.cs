/*
 * Flattens a receipt number selector into a register code string and two ints so it can be written
 * through ISerializable. ToModel rebuilds the selector by converting each field back to its model
 * type.
 */
using System;
using System.Runtime.Serialization;
using WellaLio.Core.Data;
using WellaLio.Core.Services;

namespace WellaLio.Domain.DTOs
{
    [Serializable]
    internal sealed class ReceiptNumberSelectorDTO : ISerializable
    {
        public string CashRegisterCode { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }

        public ReceiptNumberSelectorDTO() { }

        public ReceiptNumberSelectorDTO(ReceiptNumberSelector selector)
        {
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            CashRegisterCode = (string)selector.CashRegisterCode;
            Year = (int)selector.Year;
            Month = (int)selector.Month;
        }

        /// <summary>
        /// Reached only through serialization. The names read here must match those written by
        /// GetObjectData, or the SerializationInfo getters throw.
        /// </summary>
        internal ReceiptNumberSelectorDTO(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            CashRegisterCode = info.GetString(nameof(CashRegisterCode));
            Year = info.GetInt32(nameof(Year));
            Month = info.GetInt32(nameof(Month));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            info.AddValue(nameof(CashRegisterCode), CashRegisterCode);
            info.AddValue(nameof(Year), Year);
            info.AddValue(nameof(Month), Month);
        }

        internal ReceiptNumberSelector ToModel()
        {
            // This class checks none of the values, so any rejection of a bad code, year or month
            // comes from these conversions or from the selector constructor.
            var selector = new ReceiptNumberSelector((ORPCode)CashRegisterCode, (Year)Year, (Month)Month);
            return selector;
        }
    }
}
