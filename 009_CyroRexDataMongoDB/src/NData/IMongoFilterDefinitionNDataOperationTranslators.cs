/*
 * Enumerable collection of filter operation translators for one document type. It can be changed
 * through Add, AddFirst and Remove, which each return a bool.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Data.MongoDB.NData
{
	public interface IMongoFilterDefinitionNDataOperationTranslators<TDocument> : IEnumerable<IMongoFilterDefinitionNDataOperationTranslator<TDocument>>
	{
		bool Add(IMongoFilterDefinitionNDataOperationTranslator<TDocument> translator);
		bool AddFirst(IMongoFilterDefinitionNDataOperationTranslator<TDocument> translator);
		bool Remove(IMongoFilterDefinitionNDataOperationTranslator<TDocument> translator);
	}
}
