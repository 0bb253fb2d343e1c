/*
 * Holds the outcome of offering one context to a translator delegate: the context it was computed
 * for, the filter produced and whether translation succeeded, so a translator can keep it between
 * CanTranslate and Translate.
 */
namespace CyroRex.Data.MongoDB.NData {
    using System;
    using global::MongoDB.Driver;

    internal class OperationTranslationResult<TModel> {
        public OperationTranslationResult(NDataOperationTranslationContext translationContext,
            FilterDefinition<TModel> result,
            bool canTranslate) {
            if (translationContext == null) {
                throw new ArgumentNullException(nameof(translationContext));
            }

            this.Context = translationContext;
            this.Result = result;
            this.CanTranslate = canTranslate;
        }

        public NDataOperationTranslationContext Context { get; }

        public FilterDefinition<TModel> Result { get; }

        public bool CanTranslate { get; }
    }
}
