/*
 * Declares conversion between a domain model type and its stored DTO type: object conversion both
 * ways and member path mapping. The queryable variant adds projecting a DTO query into a model
 * query. The generic interface adds typed Convert and ConvertBack overloads next to the
 * object-based ones.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CyroRex.Data.Mapping;

namespace CyroRex.Data.MongoDB
{
	public interface IQueryableTypePairMappingProvider<TModel, TDtoModel> : ITypePairMappingProvider<TModel, TDtoModel>
		where TModel : class
		where TDtoModel : class
	{
		IQueryable<TModel> Map(IQueryable<TDtoModel> queryable);
	}

	public interface ITypePairMappingProvider
	{
		TypePair Types { get; }

		ITypeMap TypeMap { get; }

		/// <summary>
		/// Returns a sequence, so one member path may map to several paths or to none.
		/// </summary>
		IEnumerable<string> MapMemberName(string memberPath, bool reverse = false);

		object Convert(object model);

		object ConvertBack(object document);
	}

	public interface ITypePairMappingProvider<TModel, TDtoModel> : ITypePairMappingProvider
		where TModel : class
		where TDtoModel : class
	{
		TDtoModel Convert(TModel model);

		TModel ConvertBack(TDtoModel model);
	}
}
