using System;
using System.Threading;
using System.Runtime.CompilerServices;

using System.Diagnostics.CodeAnalysis;
using Messages;

using Trace = System.Diagnostics.Trace;

namespace Annotations
{
	/// <summary>
	/// Defines some <see cref="TimeSpan"/> extension methods.
	/// </summary>
	internal static class TimeSpanExtensions
	{
		#region Public Methods
		
		/// <summary>
		/// Returns a value indicating whether the time interval represents infinity.
		/// </summary>
		/// <param name="this">the time interval</param>
		/// <returns>true if the time interval represents infinity. Otherwise, false.</returns>
		public static bool IsInfinite(this TimeSpan @this) {
			// Timeout.InfiniteTimeSpan is exactly minus one millisecond, so only that one negative
			// value counts as infinite; other negative spans do not.
			return @this == Timeout.InfiniteTimeSpan;
		}
		
		/// <summary>
		/// Returns a value indicating whether the time interval represents infinity or is between zero and the maximum value for an Int32 milliseconds.
		/// </summary>
		/// <param name="this">the time interval</param>
		/// <returns>true if the time interval represents infinity or a finite Int32 milliseconds value. Otherwise, false.</returns>
		public static bool IsValidTimeout(this TimeSpan @this) {
			// Accepts exactly the range that Thread and Task APIs take as an Int32 millisecond
			// timeout: -1 for infinite, or 0 through int.MaxValue.
			return @this.IsInfinite() || @this.IsFiniteInt32Milliseconds();
		}
		
		/// <summary>
		/// Returns the value, rounded toward zero, of the milliseconds property of the specified time interval.
		/// </summary>
		/// <param name="this">the time interval</param>
		/// <returns>the value, rounded toward zero, of the milliseconds property of the specified time interval.</returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// the time interval is less than zero or greater than <see cref="int.MaxValue"/> milliseconds, and is not equal to <see cref="Timeout.InfiniteTimeSpan"/>.
		/// </exception>
		public static int ToTimeoutMilliseconds(this TimeSpan @this) {
			if (!@this.IsValidTimeout()) {
				throw new ArgumentOutOfRangeException(Strings.Y());
			}
			// The cast drops the fractional part, so 1.9 ms becomes 1, and infinity becomes -1,
			// which APIs taking int timeouts read as infinite.
			return (int) @this.TotalMilliseconds;
		}

		/// <summary>
		/// Returns a value indicating whether the time interval is between zero and the maximum value for an Int32 and does not represent infinity.
		/// </summary>
		/// <param name="this">the time interval</param>
		/// <returns>true if the time interval is not equal to <see cref="Timeout.InfiniteTimeSpan"/>, and is greater than or equal to the zero time interval and less than or equal to the maximum value for an Int32 milliseconds. Otherwise, false.</returns>
		public static bool IsFiniteInt32Milliseconds(this TimeSpan @this) {
			// The infinity check is needed because InfiniteTimeSpan is negative. Sub-millisecond
			// spans such as one tick pass here and convert to 0 later.
			return @this != Timeout.InfiniteTimeSpan && @this.TotalMilliseconds >= 0 && @this.TotalMilliseconds <= int.MaxValue;
		}
		
		/// <summary>
		/// Returns a value indicating whether the time interval represents a non-negative time interval.
		/// </summary>
		/// <param name="this">the time interval</param>
		/// <returns>true if the time interval represents a non-negative time interval. Otherwise, false.</returns>
		public static bool IsNonNegative(this TimeSpan @this) {
			// Timeout.InfiniteTimeSpan fails this check even though it means infinity.
			return @this.TotalMilliseconds >= 0;
		}
		
		/// <summary>
		/// Returns a value indicating whether the time interval represents a positive time interval.
		/// </summary>
		/// <param name="this">the time interval</param>
		/// <returns>true if the time interval represents a positive time interval. Otherwise, false.</returns>
		public static bool IsPositive(this TimeSpan @this) {
			// Zero is not positive, so TimeSpan.Zero returns false here.
			return @this.TotalMilliseconds > 0;
		}
		
		#endregion
	}
	
}
