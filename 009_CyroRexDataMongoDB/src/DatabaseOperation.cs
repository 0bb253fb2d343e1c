/*
 * Names the kind of data access, which selects the error message text.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Data.MongoDB
{
	internal enum DatabaseOperation
	{
		Count,
		Find,
		FindAll,
		Insert,
		Update,
		Delete,
		InsertBatch,
		UpdateBatch,
		DeleteBatch
	}
}
