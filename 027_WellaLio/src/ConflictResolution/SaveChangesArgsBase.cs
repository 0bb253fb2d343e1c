/*
 * Base for the save event data: it holds the context, a copy of the entries and the accept-all
 * flag, all fixed at construction and exposed read-only.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Update;

namespace ConflictResolution
{
	internal abstract class SaveChangesArgsBase
	{
		private readonly DbContext _dbContext;

		private readonly IReadOnlyList<IUpdateEntry> _entries;

		private readonly bool _acceptAllChangesOnSuccess;

		public DbContext DbContext => this._dbContext;

		public IReadOnlyList<IUpdateEntry> Entries => this._entries;

		public bool AcceptAllChangesOnSuccess => this._acceptAllChangesOnSuccess;

		public SaveChangesArgsBase(DbContext dbContext, IEnumerable<IUpdateEntry> entries, bool acceptAllChangesOnSuccess)
		{
			this._dbContext = dbContext;
			// The list copy hides later changes to the caller's sequence and enumerates a lazy one
			// exactly once; null stays null.
			this._entries = ((entries != null) ? entries.ToList().AsReadOnly() : null);
			this._acceptAllChangesOnSuccess = acceptAllChangesOnSuccess;
		}
	}
}
