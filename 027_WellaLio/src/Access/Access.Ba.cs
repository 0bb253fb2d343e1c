/*
 * Event data for hooks that run before a save; it adds nothing to the context, entries and accept
 * flag held by SaveChangesArgsBase.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Update;
using ConflictResolution;

namespace Access
{
	internal sealed class SavingChangesEventData : SaveChangesArgsBase
	{
		public SavingChangesEventData(DbContext dbContext, IEnumerable<IUpdateEntry> entries, bool acceptAllChangesOnSuccess)
			: base(dbContext, entries, acceptAllChangesOnSuccess)
		{
		}
	}
}
