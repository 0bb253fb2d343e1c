/*
 * Null-conditional helpers that run a delegate only when the receiver is non-null or choose
 * between two delegates, plus ToNullable to wrap a struct. Delegates are checked before the
 * receiver, so a null delegate throws ArgumentNullException even when the receiver is null.
 */
using System;

namespace CyroRex.Common.Extensions
{
	public static class ObjectExtensions
	{
		#region Static Methods

		public static void IfNotNull(this object obj, Action evaluator)
		{
			if (evaluator == null)
			{
				throw new ArgumentNullException(nameof(evaluator));
			}

			if (obj != null)
			{
				evaluator();
			}
		}

		public static void IfNotNull(this object obj, Action trueEvaluator, Action falseEvaluator)
		{
			if (trueEvaluator == null)
			{
				throw new ArgumentNullException(nameof(trueEvaluator));
			}

			if (falseEvaluator == null)
			{
				throw new ArgumentNullException(nameof(falseEvaluator));
			}

			if (obj != null)
			{
				trueEvaluator();
			}
			else
			{
				falseEvaluator();
			}
		}

		public static void IfNotNull<TObject>(this TObject obj, Action<TObject> evaluator)
		{
			if (evaluator == null)
			{
				throw new ArgumentNullException(nameof(evaluator));
			}

			// For a non-nullable value type TObject this test is always true, so the evaluator
			// always runs.
			if (obj != null)
			{
				evaluator(obj);
			}
		}

		public static void IfNotNull<TObject>(this TObject obj, Action<TObject> trueEvaluator, Action<TObject> falseEvaluator)
		{
			if (trueEvaluator == null)
			{
				throw new ArgumentNullException(nameof(trueEvaluator));
			}

			if (falseEvaluator == null)
			{
				throw new ArgumentNullException(nameof(falseEvaluator));
			}

			if (obj != null)
			{
				trueEvaluator(obj);
			}
			else
			{
				// The delegate receives the null receiver itself, so it must not dereference its
				// argument.
				falseEvaluator(obj);
			}
		}

		public static TResult IfNotNull<TObject, TResult>(this TObject obj, Func<TObject, TResult> evaluator)
		{
			if (evaluator == null)
			{
				throw new ArgumentNullException(nameof(evaluator));
			}

			// A null receiver yields default(TResult), which is null for reference results and 0
			// for int results.
			return obj == null ? default(TResult) : evaluator(obj);
		}

		public static TResult IfNotNull<TObject, TResult>(this TObject obj, Func<TObject, TResult> evaluator, TResult defaultValue)
		{
			if (evaluator == null)
			{
				throw new ArgumentNullException(nameof(evaluator));
			}

			// Works like the overload above, but the caller chooses the value returned for a null
			// receiver.
			return obj == null ? defaultValue : evaluator(obj);
		}

		public static Nullable<T> ToNullable<T>(this T obj)
			where T : struct
		{
			return new Nullable<T>(obj);
		}

		#endregion Static Methods
	}
}
