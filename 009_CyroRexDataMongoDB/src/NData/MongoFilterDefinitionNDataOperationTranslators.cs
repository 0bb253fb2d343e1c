namespace CyroRex.Data.MongoDB.NData {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using global::MongoDB.Driver;
    using CyroRex.NData;

    /// <summary>
    /// Ordered list of operation translators. Callers take the first one that accepts a context, so
    /// position decides priority.
    /// </summary>
    public class MongoFilterDefinitionNDataOperationTranslators<TDocument> : IMongoFilterDefinitionNDataOperationTranslators<TDocument> {
        /// <summary>
        /// Locked on itself for every mutation and enumeration.
        /// </summary>
        private readonly IList<IMongoFilterDefinitionNDataOperationTranslator<TDocument>> items;

        /// <summary>
        /// Initializes a new instance of the <see cref="MongoFilterDefinitionNDataOperationTranslators{TDocument}"/> class.
        /// </summary>
        public MongoFilterDefinitionNDataOperationTranslators() : this(new IMongoFilterDefinitionNDataOperationTranslator<TDocument>[] { }) {}

        /// <summary>
        /// Initializes a new instance of the <see cref="MongoFilterDefinitionNDataOperationTranslators{TDocument}"/> class.
        /// </summary>
        /// <param name="items">The items.</param>
        public MongoFilterDefinitionNDataOperationTranslators(IEnumerable<IMongoFilterDefinitionNDataOperationTranslator<TDocument>> items) {
            // Copies the input, so later changes to the source sequence do not affect this list. A
            // null argument throws.
            this.items = new List<IMongoFilterDefinitionNDataOperationTranslator<TDocument>>(items);
        }

        /// <summary>
        ///     Adds the specified translator if it does not exist on the collection.
        /// </summary>
        /// <param name="translator">The translator.</param>
        /// <returns>
        ///     A <see cref="bool" /> indicating whether the translator was added to the collection.
        /// </returns>
        public bool Add(IMongoFilterDefinitionNDataOperationTranslator<TDocument> translator) {
            if (translator == null) {
                throw new ArgumentNullException(nameof(translator));
            }

            lock (this.items) {
                // Duplicates are detected with Contains, which uses the translator's Equals.
                // Adding an existing translator leaves its position unchanged.
                bool add = !this.items.Contains(translator);

                if (add) {
                    this.items.Add(translator);
                }

                return add;
            }
        }

        /// <summary>
        ///     Adds the specified translator at the fist position if it does not exist on the collection.
        /// </summary>
        /// <param name="translator">The translator.</param>
        /// <returns>
        ///     A <see cref="bool" /> indicating whether the translator was inserted to the collection.
        /// </returns>
        public bool AddFirst(IMongoFilterDefinitionNDataOperationTranslator<TDocument> translator) {
            if (translator == null) {
                throw new ArgumentNullException(nameof(translator));
            }

            lock (this.items) {
                bool add = !this.items.Contains(translator);

                if (add) {
                    // Index 0 gives the new translator priority over all existing ones in
                    // first-match look-ups.
                    this.items.Insert(0, translator);
                }

                return add;
            }
        }

        /// <summary>
        ///     Removes the specified translator.
        /// </summary>
        /// <param name="translator">The translator.</param>
        /// <returns>
        ///     A <see cref="bool" /> indicating whether the translator was removed from the collection.
        /// </returns>
        public bool Remove(IMongoFilterDefinitionNDataOperationTranslator<TDocument> translator) {
            // Null is not rejected here. Removing something that is absent returns false.
            lock (this.items) {
                return this.items.Remove(translator);
            }
        }

        /// <summary>
        ///     Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        ///     An enumerator that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<IMongoFilterDefinitionNDataOperationTranslator<TDocument>> GetEnumerator() {
            lock (this.items) {
                // Enumerates a snapshot, so callers can iterate while other threads add or remove
                // translators without a collection-modified exception.
                return this.items.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
