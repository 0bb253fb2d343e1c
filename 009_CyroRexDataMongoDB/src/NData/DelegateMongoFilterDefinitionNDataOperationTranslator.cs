namespace CyroRex.Data.MongoDB.NData {
    using System;
    using global::MongoDB.Driver;
    using CyroRex.NData;

    /// <summary>
    /// Represents a IMongoFilterDefinitionNDataOperationTranslator that uses a delegate
    /// to execute all the methods of the interface.
    /// </summary>
    /// <typeparam name="TModel">The type of the destination type (mapped to MongoDB document).</typeparam>
    internal class DelegateMongoFilterDefinitionNDataOperationTranslator<TModel> : IMongoFilterDefinitionNDataOperationTranslator<TModel> {

        /// <summary>
        /// Returns whether the operation is supported and, through the out parameter, the filter.
        /// </summary>
        private readonly TryTranslateNDataOperationDelegate<TModel> translator;

        /// <summary>
        /// Holds the last result from CanTranslate so that a Translate call with the same context
        /// does not run the delegate again. Only one entry is kept, and each CanTranslate call
        /// replaces it.
        /// </summary>
        private OperationTranslationResult<TModel> cache;

        public DelegateMongoFilterDefinitionNDataOperationTranslator(TryTranslateNDataOperationDelegate<TModel> translator) {
            if (translator == null) {
                throw new ArgumentNullException(nameof(translator));
            }

            this.translator = translator;
        }

        /// <summary>
        /// Determines whether the translator can translate the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        ///   <c>true</c> if the translator can translate the specified context; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">context</exception>
        public bool CanTranslate(NDataOperationTranslationContext context) {
            // The delegate runs in full here, so the filter is built even when the caller only
            // wants the yes or no answer.
            OperationTranslationResult<TModel> result = TranslateInternal(context);
            this.cache = result;

            return result.CanTranslate;
        }

        /// <summary>
        /// Translates the specified NData filter operation into a FilterDefinition.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        /// A FilterDefinition that represents the NData filter operation.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="System.InvalidOperationException">Operation '" + context.Operation.OperationName + "' could not be translated.</exception>
        public FilterDefinition<TModel> Translate(NDataOperationTranslationContext context) {
            if (context == null) {
                throw new ArgumentNullException(nameof(context));
            }

            OperationTranslationResult<TModel> result = this.cache;

            // The cached result is reused only for an equal context. Otherwise the delegate runs
            // again.
            if (result == null || !result.Context.Equals(context)) {
                result = TranslateInternal(context);
            }

            if (result.CanTranslate) {
                return result.Result;
            }

            // Reached only when the delegate reports that it cannot translate this context.
            throw new InvalidOperationException("Operation '" + context.Operation.OperationName + "' could not be translated.");
        }

        private OperationTranslationResult<TModel> TranslateInternal(NDataOperationTranslationContext context) {
            if (context == null) {
                throw new ArgumentNullException(nameof(context));
            }

            // The returned flag means the filter could be produced. The filter is stored even when
            // the flag is false.
            var canTranslate = translator(context, out FilterDefinition<TModel> result);

            return new OperationTranslationResult<TModel>(context, result, canTranslate);
        }
    }
}
