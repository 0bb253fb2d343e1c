/*
 * Maps between a model and its stored document type through AutoMapper. Instances are converted
 * both ways with the mapper, a query over documents is projected into models, and member paths are
 * translated through the type map. The constructor fails fast when no TModel to TDtoModel map is
 * configured, so every later call can assume that map exists.
 */
using AutoMapper;
using AutoMapper.Internal;
using AutoMapper.QueryableExtensions;
using CyroRex.Data.Mapping;
using System;
using System.Linq;
using CyroRex.Data.Mapping.AutoMapper.Extensions;
using CyroRex.Data.Mapping.AutoMapper;
using TypePair = CyroRex.Data.Mapping.TypePair;

namespace CyroRex.Data.MongoDB.Mapping
{
    public class DefaultQueryableTypePairMappingProvider<TModel, TDtoModel> : IQueryableTypePairMappingProvider<TModel, TDtoModel>
        where TModel : class
        where TDtoModel : class
    {
        private readonly IMapper mapper;

        public DefaultQueryableTypePairMappingProvider(IMapper mapper)
        {
            if (mapper == null)
            {
                throw new ArgumentNullException(nameof(mapper));
            }

            this.mapper = mapper;

            // Only the forward TModel to TDtoModel map is checked here. ConvertBack and Map also
            // need a reverse map configured in the mapper.
            var typeMap = mapper.ConfigurationProvider.Internal().FindTypeMapFor(typeof(TModel), typeof(TDtoModel));
            if (typeMap == null)
            {
                throw new InvalidOperationException(
                    $"Type map not found.");
            }

            this.TypeMap = new AutoMapperTypeMap(mapper.ConfigurationProvider, typeMap);
            this.Types = new TypePair(typeof(TModel), typeof(TDtoModel));
        }

        public ITypeMap TypeMap { get; }

        public TypePair Types { get; }

        public TDtoModel Convert(TModel model)
        {
            return this.mapper.Map<TDtoModel>(model);
        }

        public TModel ConvertBack(TDtoModel document)
        {
            return this.mapper.Map<TModel>(document);
        }

        public IQueryable<TModel> Map(IQueryable<TDtoModel> queryable)
        {
            // ProjectTo adds the mapping to the query expression, so the projection becomes part
            // of the query the provider runs rather than being applied to loaded objects.
            return queryable.ProjectTo<TModel>(this.mapper.ConfigurationProvider);
        }

        public System.Collections.Generic.IEnumerable<string> MapMemberName(string memberPath, bool reverse = false)
        {
            return this.mapper.MapMemberPath(this.TypeMap, memberPath, reverse);
        }

        object ITypePairMappingProvider.Convert(object model)
        {
            // A model of any other type fails this cast with InvalidCastException.
            return this.Convert((TModel)model);
        }

        object ITypePairMappingProvider.ConvertBack(object document)
        {
            return this.ConvertBack((TDtoModel)document);
        }
    }
}
