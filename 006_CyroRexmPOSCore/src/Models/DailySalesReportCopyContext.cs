using System;

namespace CyroRex.mPOS.Core.Models
{
    /// <summary>
    /// Names the report to copy by number or by date.
    /// </summary>
    public class DailySalesReportCopyContext
    {
        public DailySalesReportCopyContext()
        {
        }

        /// <summary>
        /// Gets or sets the number of daily sales report to be copied.
        /// </summary>
        public Int32? DailySalesReportNumber { get; set; }

        /// <summary>
        /// Gets or sets the date of daily sales report to be copeid.
        /// </summary>
        public DateTime? DailySalesReportDate { get; set; }

        /// <summary>
        /// Gets a value indicating whether the daily sales report is correctly specified
        /// either by date or by number.
        /// </summary>
        internal Boolean IsDailySalesReportSpecified
            => (this.IsDailySalesReportSpecifiedByDate ^ this.IsDailySalesReportSpecifiedByNumber);

        /// <summary>
        /// Gets a value indicating whether the daily sales report to be copied is
        /// specified by date.
        /// </summary>
        internal Boolean IsDailySalesReportSpecifiedByDate
            => (this.DailySalesReportDate.HasValue == true);

        /// <summary>
        /// Gets a value indicating whether the daily sales report to be copied is
        /// specified by number.
        /// </summary>
        internal Boolean IsDailySalesReportSpecifiedByNumber 
            => (this.DailySalesReportNumber.HasValue == true);
    }
}
