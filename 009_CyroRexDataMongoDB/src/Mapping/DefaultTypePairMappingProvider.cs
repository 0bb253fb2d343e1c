/*
 * Identity mapping provider for a model that is stored as itself. Conversions return the same
 * instance, member paths pass through unchanged, and the type map is a DefaultTypeMap of the model
 * type.
 */
using CyroRex.Data.Mapping;
using System.Collections.Generic;

namespace CyroRex.Data.MongoDB.Mapping
{
    public class DefaultTypePairMappingProvider<TModel> : ITypePairMappingProvider<TModel, TModel>
        where TModel : class
    {
        public DefaultTypePairMappingProvider()
        {
            this.Types = new TypePair(typeof(TModel), typeof(TModel));
            this.TypeMap = new DefaultTypeMap(typeof(TModel));
        }

        public ITypeMap TypeMap { get; }

        public TypePair Types { get; }

        public virtual TModel Convert(TModel model)
        {
            return model;
        }

        public virtual IEnumerable<string> MapMemberName(string memberPath, bool reverse = false)
        {
            // Yields exactly one name, the input, in either direction; the reverse flag is
            // ignored.
            yield return memberPath;
        }

        object ITypePairMappingProvider.Convert(object model)
        {
            return this.Convert((TModel)model);
        }

        object ITypePairMappingProvider.ConvertBack(object document)
        {
            // Both ConvertBack paths route through the virtual Convert, so an override of Convert
            // changes both directions.
            return this.Convert((TModel)document);
        }

        TModel ITypePairMappingProvider<TModel, TModel>.ConvertBack(TModel document)
        {
            return this.Convert(document);
        }
    }
}
