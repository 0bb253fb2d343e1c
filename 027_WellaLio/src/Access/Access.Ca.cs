/*
 * Event data for hooks that run after a save; it adds an integer result, given at construction, to
 * the shared context, entries and flag.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Update;
using ConflictResolution;

namespace Access
{
	internal sealed class SavedChangesEventData : SaveChangesArgsBase
	{
		/// <summary>
		/// Set once in the constructor and never changed afterwards.
		/// </summary>
		private readonly int _result;

		public int Result => this._result;

		public SavedChangesEventData(DbContext dbContext, IEnumerable<IUpdateEntry> entries, bool acceptAllChangesOnSuccess, int result)
			: base(dbContext, entries, acceptAllChangesOnSuccess)
		{
			this._result = result;
		}
	}
}
