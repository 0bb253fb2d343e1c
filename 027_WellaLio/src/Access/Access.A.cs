/*
 * Gives pass-through defaults for save-related interception hooks. The void hooks do nothing, and
 * the async ones return tasks that have already finished. The overloads that take an
 * InterceptionResult hand back the result they were given, so none of these hooks changes a save.
 * Every member is virtual, so a subclass can override only the hooks it needs.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace Access
{
	internal class NoOpInterceptor : ConflictResolution.F, IInterceptor
	{
		public virtual void SavingChanges(SavingChangesEventData eventData)
		{
		}

		public virtual Task SavingChangesAsync(SavingChangesEventData eventData, CancellationToken cancellationToken = default(CancellationToken))
		{
			return Task.CompletedTask;
		}

		public virtual void SavedChanges(SavedChangesEventData eventData)
		{
		}

		public virtual Task SavedChangesAsync(SavedChangesEventData eventData, CancellationToken cancellationToken = default(CancellationToken))
		{
			return Task.CompletedTask;
		}

		/// <summary>
		/// The incoming result goes back unchanged, so any outcome that earlier code set stays in
		/// place.
		/// </summary>
		public virtual InterceptionResult<Exception> SavingChanges(u eventData, InterceptionResult<Exception> result)
		{
			return result;
		}

		public virtual Task<InterceptionResult<Exception>> ReportErrorAsync(u eventData, InterceptionResult<Exception> result, CancellationToken cancellationToken = default(CancellationToken))
		{
			return Task.FromResult(result);
		}
	}
}
