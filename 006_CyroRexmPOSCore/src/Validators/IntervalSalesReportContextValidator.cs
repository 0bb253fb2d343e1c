/*
 * Checks a sales report interval given either by dates or by report numbers. Each of the four
 * bounds carries the same "interval specified" rule, so an instance in neither mode gets that
 * message four times. In date mode both dates are checked for order. In number mode the bounds
 * must be above zero and ordered.
 */
using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;
using System;

namespace CyroRex.mPOS.Core.Validators
{
	/// <summary>
	/// Validator for <see cref="IntervalSalesReportContext"/>.
	/// </summary>
	public sealed class IntervalSalesReportContextValidator : BaseFluentValidator<IntervalSalesReportContext>
	{
		#region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="IntervalSalesReportContextValidator"/> class.
		/// </summary>
		public IntervalSalesReportContextValidator()
		{
			RuleFor(m => m.DsrDateFrom)
				.Must(IsDailySalesReportIntervalSpecified)
					.WithMessage(ValidationMessages.DailySalesReportIntervalNotSpecified);

			RuleFor(m => m.DsrDateFrom)
				.Must(IsIntervalCorrect)
					.WithMessage(ValidationMessages.InvalidIntervalRange)
				.When(instance => instance.IsDsrSpecifiedByDate);

			RuleFor(m => m.DsrDateTo)
				.Must(IsDailySalesReportIntervalSpecified)
					.WithMessage(ValidationMessages.DailySalesReportIntervalNotSpecified);

			RuleFor(m => m.DsrDateTo)
				.Must(IsIntervalCorrect)
					.WithMessage(ValidationMessages.InvalidIntervalRange)
				.When(instance => instance.IsDsrSpecifiedByDate);

			RuleFor(m => m.DsrNumberFrom)
				.Must(IsDailySalesReportIntervalSpecified)
					.WithMessage(ValidationMessages.DailySalesReportIntervalNotSpecified);

			RuleFor(m => m.DsrNumberFrom)
				.GreaterThan(0)
					.WithMessage(ValidationMessages.PositiveNonZeroNumber)
				.When(instance => !instance.IsDsrSpecifiedByDate);

			RuleFor(m => m.DsrNumberFrom)
				.Must(IsIntervalCorrect)
					.WithMessage(ValidationMessages.InvalidIntervalRange)
				.When(instance => instance.IsDsrSpecifiedByNumber);

			RuleFor(m => m.DsrNumberTo)
				.Must(IsDailySalesReportIntervalSpecified)
					.WithMessage(ValidationMessages.DailySalesReportIntervalNotSpecified);

			RuleFor(m => m.DsrNumberTo)
				.GreaterThan(0)
					.WithMessage(ValidationMessages.PositiveNonZeroNumber)
				.When(instance => instance.IsDsrSpecifiedByNumber);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Compares the instance's own bounds and ignores the property value, so the same check
		/// serves both date rules. For example, a From date after the To date fails under
		/// DsrDateFrom and DsrDateTo alike.
		/// </summary>
		private static bool IsIntervalCorrect(IntervalSalesReportContext instance, DateTime? property)
		{
			// Only the When clauses call this, and they already limit it to date mode, so this
			// false only matters for a caller outside them.
			if(!instance.IsDsrSpecifiedByDate)
			{
				return false;
			}

			return instance.DsrDateFrom.Value <= instance.DsrDateTo.Value;
		}

		/// <summary>
		/// Same approach for numbers, but only DsrNumberFrom uses it. From=5 and To=3 therefore
		/// give a single InvalidIntervalRange error.
		/// </summary>
		private static bool IsIntervalCorrect(IntervalSalesReportContext instance, int? property)
		{
			if(!instance.IsDsrSpecifiedByNumber)
			{
				return false;
			}

			return instance.DsrNumberFrom.Value <= instance.DsrNumberTo.Value;
		}

		/// <summary>
		/// These overloads match Must's (instance, property) signature for DateTime? and int?
		/// properties and discard the value.
		/// </summary>
		private static bool IsDailySalesReportIntervalSpecified(IntervalSalesReportContext instance, DateTime? property)
		{
			return IsDailySalesReportIntervalSpecified(instance);
		}

		private static bool IsDailySalesReportIntervalSpecified(IntervalSalesReportContext instance, int? property)
		{
			return IsDailySalesReportIntervalSpecified(instance);
		}

		private static bool IsDailySalesReportIntervalSpecified(IntervalSalesReportContext instance)
		{
			// Either mode is enough; the bounds themselves are not checked here.
			return instance.IsDsrSpecifiedByDate || instance.IsDsrSpecifiedByNumber;
		}

		#endregion
	}
}
