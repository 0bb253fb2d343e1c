using CyroRex.Collections.Extensions;
using CyroRex.Data;
using CyroRex.Math;
using System;

namespace CyroRex.mPOS.Core.Models
{
    /// <summary>
    /// Closing totals of a daily sales report, filled in when the report is closed.
    /// </summary>
    public sealed class DailySalesReportFiscalInfo : IDeepCloneable<DailySalesReportFiscalInfo>
    {
        public DailySalesReportFiscalInfo()
        {
            // Starts with an empty VatIncomes collection so that the totals below are not null by
            // default.
            this.VatIncomes = new VatIncomes();
        }

        /// <summary>
        /// Получава или задава броя на регистрираните в системата сметки.
        /// </summary>
        public UInt32 TicketsCount { get; set; }

        /// <summary>
        /// Получава или задава общата сума на процедурите Сторно работа с бележки
        /// и Сторно работа с реализация.
        /// </summary>
        public Money StornoAmount { get; set; }

        /// <summary>
        /// Получава или задава общия брой на процедурите Сторно работа с бележки
        /// и Сторно работа с реализация.
        /// </summary>
        public UInt32 StornoCount { get; set; }

        /// <summary>
        /// Получава или задава общата сума на отстъпките работа с бележки и работа с
        /// реализация.
        /// </summary>
        public Money DiscountAmount { get; set; }

        /// <summary>
        /// Получава или задава броя на отстъпките работа с бележки и работа с реализация  
        /// процедури.
        /// </summary>
        public UInt32 DiscountCount { get; set; }

        /// <summary>
        /// Получава или задава общата отрицателна сума на операциите работа с бележки.
        /// </summary>
        public Money NegativeAmount { get; set; }

        /// <summary>
        /// Получава или задава броя на операциите работа с бележки с отрицателна сума.
        /// </summary>
        public UInt32 NegativeCount { get; set; }

        /// <summary>
        /// Получава или задава общата целута сума на процедурите Връщане на стойности
        /// работа с бележки и работа с реализация.
        /// </summary>
        public Money ReturnAmount { get; set; }

        /// <summary>
        /// Получава или задава броя на процедурите Връщане на стойности работа с бележки
        /// и работа с реализация.
        /// </summary>
        public UInt32 ReturnCount { get; set; }

        /// <summary>
        /// Получава или задава общата сума на всички анулирани бележки.
        /// </summary>
        public Money InvalidAmount { get; set; }

        /// <summary>
        /// Получава или задава броя на всички анулирани бележки.
        /// </summary>
        public UInt32 InvalidCount { get; set; }

        /// <summary>
        /// Получава или задава общата закръглена с нарастване сума на операциите работа с
        /// бележки.
        /// </summary>
        public Money RoundingUp { get; set; }

        /// <summary>
        /// Получава или задава общата закръглена с намаление сума на операциите работа с
        /// бележки.
        /// </summary>
        public Money RoundingDown { get; set; }

        /// <summary>
        /// Получава или задава датата на приключване на работния ден.
        /// </summary>
        public DateTime CloseDate { get; set; }

        #region Vat properties

        /// <summary>
        /// Получава или задава сумата на оборота по данъчни групи.
        /// </summary>
        public VatIncomes VatIncomes { get; set; }

        #endregion Vat properties

        /// <summary>
        /// Получава или задава <see cref="CyroRex.Math.Money"/> instance съдържащ брутната сума. 
        /// </summary>
        public Money GrandTotal { get; set; }

        /// <summary>
        /// Получава <see cref="CyroRex.Math.Money"/> instance съдържащ сумата на всички оборти по данъчни групи.
        /// </summary>
        public Money? TotalIncome
        => this.VatIncomes?.Sum(i => i.TotalAmount);

        /// <summary>
        /// Получава <see cref="CyroRex.Math.Money"/> instance съдържащ данъчната основа на всички оборти по данъчни групи.
        /// </summary>
        public Money? TotalIncomeWithoutVat
        => this.VatIncomes?.Sum(i => i.TotalAmountWithoutVat);

        /// <summary>
        /// Получава <see cref="CyroRex.Math.Money"/> instance съдържащ данъчните суми от всички оборти по данъчни групи.
        /// </summary>
        public Money? TotalIncomeVat
        => this.VatIncomes?.Sum(i => i.VATAmount);

        /// <summary>
        /// VatIncomes is cloned. The Money values and counts are copied by assignment.
        /// </summary>
        public DailySalesReportFiscalInfo DeepClone()
        {
            var cloneVatIncomes = this.VatIncomes?.DeepClone();   // This code cannot be moved into the DailySalesReportFiscalInfo.VatIncomes setter

            return new DailySalesReportFiscalInfo()
            {
                TicketsCount = this.TicketsCount,
                StornoAmount = this.StornoAmount,
                StornoCount = this.StornoCount,
                DiscountAmount = this.DiscountAmount,
                DiscountCount = this.DiscountCount,
                NegativeAmount = this.NegativeAmount,
                NegativeCount = this.NegativeCount,
                ReturnAmount = this.ReturnAmount,
                ReturnCount = this.ReturnCount,
                InvalidAmount = this.InvalidAmount,
                InvalidCount = this.InvalidCount,
                RoundingUp = this.RoundingUp,
                RoundingDown = this.RoundingDown,
                CloseDate = this.CloseDate,
                VatIncomes = cloneVatIncomes,
                GrandTotal = this.GrandTotal
            };
        }

        #region Equality implementation

        public override Boolean Equals(Object obj)
            => this.Equals(obj as DailySalesReportFiscalInfo);

        public Boolean Equals(DailySalesReportFiscalInfo other)
        {
            if (Object.ReferenceEquals(this, other))
            {
                return true;
            }

            // The comparison covers every stored field, including VatIncomes through its ==
            // operator. The derived totals are not compared.
            return (other != null
                && this.TicketsCount == other.TicketsCount
                && this.StornoAmount == other.StornoAmount
                && this.StornoCount == other.StornoCount
                && this.DiscountAmount == other.DiscountAmount
                && this.DiscountCount == other.DiscountCount
                && this.NegativeAmount == other.NegativeAmount
                && this.NegativeCount == other.NegativeCount
                && this.ReturnAmount == other.ReturnAmount
                && this.ReturnCount == other.ReturnCount
                && this.InvalidAmount == other.InvalidAmount
                && this.InvalidCount == other.InvalidCount
                && this.RoundingUp == other.RoundingUp
                && this.RoundingDown == other.RoundingDown
                && this.CloseDate == other.CloseDate
                && this.VatIncomes == other.VatIncomes
                && this.GrandTotal == other.GrandTotal);
        }

        public override Int32 GetHashCode()
        {
            // Same FNV-style scheme as the report data. GrandTotal is XOR-ed in last without a
            // multiply.
            var hash = unchecked((Int32)2166136261 * 16777619);
            hash = (hash ^ this.TicketsCount.GetHashCode()) * 16777619;
            hash = (hash ^ this.StornoAmount.GetHashCode()) * 16777619;
            hash = (hash ^ this.StornoCount.GetHashCode()) * 16777619;
            hash = (hash ^ this.DiscountAmount.GetHashCode()) * 16777619;
            hash = (hash ^ this.DiscountCount.GetHashCode()) * 16777619;
            hash = (hash ^ this.NegativeAmount.GetHashCode()) * 16777619;
            hash = (hash ^ this.NegativeCount.GetHashCode()) * 16777619;
            hash = (hash ^ this.ReturnAmount.GetHashCode()) * 16777619;
            hash = (hash ^ this.ReturnCount.GetHashCode()) * 16777619;
            hash = (hash ^ this.InvalidAmount.GetHashCode()) * 16777619;
            hash = (hash ^ this.InvalidCount.GetHashCode()) * 16777619;
            hash = (hash ^ this.RoundingUp.GetHashCode()) * 16777619;
            hash = (hash ^ this.RoundingDown.GetHashCode()) * 16777619;
            hash = (hash ^ this.CloseDate.GetHashCode()) * 16777619;
            // Because ?? has lower precedence, a null VatIncomes makes this whole step 0 and drops
            // the hash accumulated so far.
            hash = (hash ^ this.VatIncomes?.GetHashCode() ?? 0)* 16777619;
            hash = (hash ^ this.GrandTotal.GetHashCode());
            return hash;
        }

        public static Boolean operator ==(DailySalesReportFiscalInfo info1, DailySalesReportFiscalInfo info2)
        {
            // Same reference or both null gives true; exactly one null gives false.
            if (Object.Equals(info1, info2))
            {
                return true;
            }
            if (Object.Equals(info1, null) || Object.Equals(info2, null))
            {
                return false;
            }
            return info1.Equals(info2);
        }

        public static Boolean operator !=(DailySalesReportFiscalInfo info1, DailySalesReportFiscalInfo info2)
            => !(info1 == info2);

        #endregion Equality implementation

        #region IDeepCloneable implementation

        Object IDeepCloneable.DeepClone()
            => this.DeepClone();

        #endregion IDeepCloneable implementation
    }
}
