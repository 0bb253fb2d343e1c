/*
 * Try-pattern translator that returns whether it handled the context and outputs the resulting
 * filter.
 */
using System.Diagnostics.CodeAnalysis;
using MongoDB.Driver;

namespace CyroRex.Data.MongoDB.NData
{
	public delegate bool TryTranslateNDataOperationDelegate<TModel>(NDataOperationTranslationContext context, out FilterDefinition<TModel> result);
}
