/*
 * Translates an NData query filter over TModel into a MongoDB FilterDefinition over TDocument.
 * Each operation is offered, in order, to the registered operation translators, and the first
 * whose CanTranslate accepts it performs the translation; member operations that no translator
 * takes fall back to the Apply extension on the mapped document member name. Partial results are
 * combined with the & operator starting from the empty filter, so everything is ANDed. Translators
 * starts empty and is filled by callers through its Add methods.
 */
namespace CyroRex.Data.MongoDB.NData {
    using System;
    using System.Linq;
    using global::MongoDB.Driver;
    using CyroRex.Data.Mapping;
    using CyroRex.Data.MongoDB.NData.Extensions;
    using CyroRex.NData;

    public class MongoFilterDefinitionNDataTranslator<TDocument, TModel> : IMongoFilterDefinitionNDataTranslator<TDocument, TModel>
        where TDocument : class
        where TModel : class {

        private readonly IMongoFilterDefinitionNDataOperationTranslators<TDocument> translators;
        private readonly ITypePairMappingProvider<TModel, TDocument> mappingProvider;

        public MongoFilterDefinitionNDataTranslator(ITypePairMappingProvider<TModel, TDocument> mappingProvider) {
            this.mappingProvider = mappingProvider ?? throw new ArgumentNullException(nameof(mappingProvider));

            this.translators = new MongoFilterDefinitionNDataOperationTranslators<TDocument>();
        }

        /// <summary>
        /// Gets the current translators.
        /// </summary>
        /// <value>
        /// The current translators.
        /// </value>
        public IMongoFilterDefinitionNDataOperationTranslators<TDocument> Translators => this.translators;

        /// <summary>
        /// Translates the specified NData filter into a FilterDefinition.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns>
        /// A FilterDefinition that represents the provided NData filter.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">filter</exception>
        public FilterDefinition<TDocument> Translate(IQueryFilter<TModel> filter) {
            if (filter == null) {
                throw new ArgumentNullException(nameof(filter));
            }

            // Model filters with no operations are dropped; ToArray below materializes the
            // sequence once before translation.
            var modelFilters = filter.Where(f => f.Any());

            FilterDefinition<TDocument> result = FilterDefinition<TDocument>.Empty;

            foreach (var modelFilter in modelFilters.ToArray()) {
                // Member filters can fall back to the built-in mapping; other model filters must
                // be handled by a registered translator.
                if (modelFilter is IQueryModelMemberFilter memberFilter) {
                    result = result & this.Translate(memberFilter);
                }
                else {
                    result = result & this.Translate(modelFilter);
                }
            }

            return result;
        }

        public FilterDefinition<TDocument> Translate(IQueryModelFilter filter) {
            ITypeMap typeMap = this.mappingProvider.TypeMap;
            FilterDefinition<TDocument> result = FilterDefinition<TDocument>.Empty;

            foreach (var item in filter) {
                var translationContext = new NDataOperationTranslationContext(typeMap, item);
                // CanTranslate is called on the translators in order until one returns true, so
                // translator order decides precedence; that same context is then passed to
                // Translate.
                var translator = this.translators.FirstOrDefault(t => t.CanTranslate(translationContext));

                if (translator != null) {
                    result = result & translator.Translate(translationContext);
                }
                else {
                    // Without a fallback here, a single operation no translator accepts fails the
                    // whole filter.
                    throw new InvalidOperationException("Operation '" + item.OperationName + "' could not be translated.");
                }
            }

            return result;
        }

        private FilterDefinition<TDocument> Translate(IQueryModelMemberFilter filter) {
            if (filter == null) {
                throw new ArgumentNullException(nameof(filter));
            }

            FilterDefinition<TDocument> result = FilterDefinition<TDocument>.Empty;

            // An empty member filter yields the empty filter, which matches every document.
            if (!filter.Any()) {
                return result;
            }

            string sourceMemberName = filter.MemberName;
            ITypeMap typeMap = this.mappingProvider.TypeMap;

            FilterDefinitionBuilder<TDocument> builder = Builders<TDocument>.Filter;

            foreach (var item in filter) {
                var translationContext = new NDataOperationTranslationContext(typeMap, sourceMemberName, item);
                var translator = this.translators.FirstOrDefault(t => t.CanTranslate(translationContext));

                if (translator != null) {
                    result = result & translator.Translate(translationContext);
                }
                else {
                    // The model member name is mapped to its single document member name and the
                    // operation is translated by the Apply extension, which throws
                    // NotSupportedException for operations it cannot handle.
                    var destinationMemberName = this.mappingProvider.MapToSingleMemberName(sourceMemberName, false);

                    result = result & builder.Apply(destinationMemberName, item);
                }
            }

            return result;
        }
    }
}
