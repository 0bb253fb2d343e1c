/*
 * Summary of a batch operation. IsEmpty is true only when the created, updated and deleted counts
 * are all zero, whatever the warnings.
 */
using System.Collections.Generic;

namespace CyroRex.Portos.Link.Business.Models
{
	public interface IBatchResult
	{
		int CreatedCount { get; }
		int UpdatedCount { get; }
		int DeletedCount { get; }
		IReadOnlyList<IBatchResultWarning> Warnings { get; }

		public bool IsEmpty =>
			CreatedCount == 0 && UpdatedCount == 0 && DeletedCount == 0;
	}
}
