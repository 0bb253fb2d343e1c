/*
 * AutoMapper-backed mapping provider between a model and its document type, without query
 * projection. Convert and ConvertBack call the mapper in each direction, and MapMemberName
 * translates member paths through the type map. The constructor resolves the forward type map once
 * and throws ArgumentException if it is missing.
 */
using AutoMapper;
using AutoMapper.Internal;
using CyroRex.Data.Mapping;
using CyroRex.Data.Mapping.AutoMapper;
using CyroRex.Data.Mapping.AutoMapper.Extensions;
using System;
using System.Collections.Generic;
using TypePair = CyroRex.Data.Mapping.TypePair;

namespace CyroRex.Data.MongoDB.Mapping
{
    public class DefaultTypePairMappingProvider<TModel, TDtoModel> : ITypePairMappingProvider<TModel, TDtoModel>
        where TModel : class
        where TDtoModel : class
    {
        /// <summary>
        /// Used by every conversion and path mapping. Its configuration also supplies the type map
        /// that is wrapped in TypeMap.
        /// </summary>
        private readonly IMapper mapper;

        public DefaultTypePairMappingProvider(IMapper mapper)
        {
            if (mapper == null)
            {
                throw new ArgumentNullException(nameof(mapper));
            }

            this.mapper = mapper;

            var typeMap = mapper.ConfigurationProvider.Internal().FindTypeMapFor<TModel, TDtoModel>();
            if (typeMap == null)
            {
                throw new ArgumentException(
                    $"No mapping foud for {typeof(TModel)} -> {typeof(TDtoModel)}");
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

        public IEnumerable<string> MapMemberName(string memberPath, bool reverse = false)
        {
            // Returns a sequence of names, and callers such as the sort and include mapping add
            // one option for each name returned. The reverse flag selects the direction.
            return this.mapper.MapMemberPath(this.TypeMap, memberPath, reverse);
        }

        /// <summary>
        /// These non-generic entry points cast to the generic types, so an argument of any other
        /// type throws InvalidCastException.
        /// </summary>
        object ITypePairMappingProvider.Convert(object model)
        {
            return this.Convert((TModel)model);
        }

        object ITypePairMappingProvider.ConvertBack(object document)
        {
            return this.ConvertBack((TDtoModel)document);
        }
    }
}
