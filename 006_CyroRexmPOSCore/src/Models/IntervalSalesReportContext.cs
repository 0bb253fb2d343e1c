/*
 * Selects a range of sales reports either by date or by report number; each constructor fills one
 * pair, and the setters allow the other pair too.
 */
using System;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class IntervalSalesReportContext
	{
		public DateTime? DsrDateFrom { get; set; }
		public DateTime? DsrDateTo { get; set; }

		public int? DsrNumberFrom { get; set; }
		public int? DsrNumberTo { get; set; }

		#region Constructors
		public IntervalSalesReportContext() : base()
		{

		}

		public IntervalSalesReportContext(DateTime dsrDateFrom, DateTime dsrDateTo) : this()
		{
			DsrDateFrom = dsrDateFrom;
			DsrDateTo = dsrDateTo;
		}

		public IntervalSalesReportContext(int dsrNumberFrom, int dsrNumberTo) : this()
		{
			DsrNumberFrom = dsrNumberFrom;
			DsrNumberTo = dsrNumberTo;
		}

		#endregion

		#region Helper Methods


		internal bool IsDsrSpecifiedByDate {
			get {
				// Both ends must be set; a range with only one end counts as unspecified.
				return DsrDateFrom.HasValue && DsrDateTo.HasValue;
			}
		}

		internal bool IsDsrSpecifiedByNumber {
			get {
				return DsrNumberFrom.HasValue && DsrNumberTo.HasValue;
			}
		}

		#endregion
	}
}
