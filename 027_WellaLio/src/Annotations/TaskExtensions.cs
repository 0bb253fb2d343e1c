using System;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

using System.Diagnostics.CodeAnalysis;
using Messages;

namespace Annotations
{
	/// <summary>
	/// Defines some <see cref="Task"/> extension methods.
	/// </summary>
	internal static class TaskExtensions
	{
		#region Public Methods
		
		/// <summary>
		/// Returns a new <see cref="Task"/> that completes when either the current task completes or the specified cancellation token is canceled.
		/// </summary>
		/// <param name="this">the current task</param>
		/// <param name="cancellationToken">a cancellation token to observe</param>
		/// <returns>a new task that completes when either the current task completes or the specified cancellation token is canceled.</returns>
		internal static Task WithCancellation(this Task @this, CancellationToken cancellationToken) {
			// This delay never ends on its own. It finishes only as canceled when the token fires,
			// and with CancellationToken.None it never finishes.
			var tcs = Task.Delay(Timeout.Infinite, cancellationToken);
			// WhenAny reports which task finished first without throwing, so callers must check
			// the result themselves. A fault or cancellation of the current task is not observed
			// here, and the current task keeps running after cancellation.
			return Task.WhenAny(@this, tcs);
		}
		
		/// <summary>
		/// Creates a continuation that executes when the target <see cref="Task"/> completes successfully.
		/// </summary>
		/// <param name="this">The target <see cref="Task"/>.</param>
		/// <param name="continuationAction">An action to run when the <see cref="Task"/> completes successfully.</param>
		/// <returns>A new continuation <see cref="Task"/>.</returns>
		/// <exception cref="ArgumentNullException">
		///	<paramref name="this"/> is <c>null</c>
		///	<para>-or-</para>
		///	<para><paramref name="continuationAction"/> is <c>null</c></para>
		///	</exception>
		public static Task ContinueOnRanToCompletion(this Task @this, Action<Task> continuationAction) {
			if (@this == null) {
				throw new ArgumentNullException(Strings.y());
			}
			// If the task faults or is canceled, the returned continuation is canceled instead of
			// running, so awaiting it throws TaskCanceledException.
			return @this.ContinueWith(continuationAction, TaskContinuationOptions.OnlyOnRanToCompletion);
		}

		/// <summary>
		/// Creates a continuation that executes when the target <see cref="Task"/> is canceled.
		/// </summary>
		/// <param name="this">The target <see cref="Task"/>.</param>
		/// <param name="continuationAction">An action to run when the <see cref="Task"/> is canceled.</param>
		/// <returns>A new continuation <see cref="Task"/>.</returns>
		/// <exception cref="ArgumentNullException">
		///	<paramref name="this"/> is <c>null</c>
		///	<para>-or-</para>
		///	<para><paramref name="continuationAction"/> is <c>null</c></para>
		///	</exception>
		public static Task ContinueOnCanceled(this Task @this, Action<Task> continuationAction) {
			if (@this == null) {
				throw new ArgumentNullException(Strings.y());
			}
			// This runs only on cancellation. On success or fault the returned task itself ends
			// canceled.
			return @this.ContinueWith(continuationAction, TaskContinuationOptions.OnlyOnCanceled);
		}

		/// <summary>
		/// Creates a continuation that executes when the target <see cref="Task"/> is faulted.
		/// </summary>
		/// <param name="this">The target <see cref="Task"/>.</param>
		/// <param name="continuationAction">An action to run when the <see cref="Task"/> is faulted.</param>
		/// <returns>A new continuation <see cref="Task"/>.</returns>
		/// <exception cref="ArgumentNullException">
		///	<paramref name="this"/> is <c>null</c>
		///	<para>-or-</para>
		///	<para><paramref name="continuationAction"/> is <c>null</c></para>
		///	</exception>
		public static Task ContinueOnFaulted(this Task @this, Action<Task> continuationAction) {
			if (@this == null) {
				throw new ArgumentNullException(Strings.y());
			}
			// The action must read the task's Exception to observe the fault. On success or
			// cancellation the returned task ends canceled.
			return @this.ContinueWith(continuationAction, TaskContinuationOptions.OnlyOnFaulted);
		}

		/// <summary>
		/// Creates a continuation for the target <see cref="Task{T}"/> with the NotOnRanToCompletion option.
		/// </summary>
		/// <param name="this">The target <see cref="Task{T}"/>.</param>
		/// <param name="continuationAction">The continuation action.</param>
		/// <returns>A new continuation <see cref="Task"/>.</returns>
		/// <exception cref="ArgumentNullException">
		///	<paramref name="this"/> is <c>null</c>
		///	<para>-or-</para>
		///	<para><paramref name="continuationAction"/> is <c>null</c></para>
		///	</exception>
		public static Task ContinueOnNotCompleted<T>(this Task<T> @this, Action<Task<T>> continuationAction) {
			if (@this == null) {
				throw new ArgumentNullException(Strings.y());
			}
			// This runs only when the task faults or is canceled. On success the returned task
			// itself ends canceled.
			return @this.ContinueWith(continuationAction, TaskContinuationOptions.NotOnRanToCompletion);
		}

		/// <summary>
		/// Creates a continuation that executes, regardless of the terminal state of the target <see cref="Task"/>. The returned <see cref="Task"/> will not begin execution until the current task has completed, whether it completes due to running to completion successfully, faulting due to an unhandled exception, or exiting out early due to being canceled.
		/// </summary>
		/// <param name="this">The target <see cref="Task"/>.</param>
		/// <param name="continuationAction">An action to run when the <see cref="Task"/> completes.</param>
		/// <returns>A new continuation <see cref="Task"/>.</returns>
		/// <exception cref="ArgumentNullException">
		///	<paramref name="this"/> is <c>null</c>
		///	<para>-or-</para>
		///	<para><paramref name="continuationAction"/> is <c>null</c></para>
		///	</exception>
		public static Task ContinueAlways(this Task @this, Action<Task> continuationAction) {
			if (@this == null) {
				throw new ArgumentNullException(Strings.y());
			}
			// This uses the default options and the current task scheduler, so the action runs
			// whatever the outcome and must check the task's status itself.
			return @this.ContinueWith(continuationAction);
		}

		#endregion
	}
	
}
