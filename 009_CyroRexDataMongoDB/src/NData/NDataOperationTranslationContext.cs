/*
 * Carries what an operation translator needs to decide on and translate one NData filter
 * operation: the type map, the operation and, for member filters, the model member name. Equality
 * over these values lets a translator reuse the result it computed for the same context.
 */
namespace CyroRex.Data.MongoDB.NData {
    using System;
    using CyroRex.Data.Mapping;
    using CyroRex.NData;

    public class NDataOperationTranslationContext : IEquatable<NDataOperationTranslationContext> {

        public NDataOperationTranslationContext(ITypeMap typeMap,
            IQueryModelFilterOperation operation) {
            if (typeMap == null) {
                throw new ArgumentNullException(nameof(typeMap));
            }

            if (operation == null) {
                throw new ArgumentNullException(nameof(operation));
            }

            this.TypeMap = typeMap;
            this.Operation = operation;
        }

	    public NDataOperationTranslationContext(ITypeMap typeMap,
            string sourceMemberName,
            IQueryModelFilterOperation operation) : this(typeMap, operation) {

            // Member contexts need a non-empty member name; the two-argument constructor leaves it
            // null.
            if (String.IsNullOrEmpty(sourceMemberName)) {
                throw new ArgumentException($"Value can not be empty.", nameof(sourceMemberName));
            }

            this.SourceMemberName = sourceMemberName;
        }

        public ITypeMap TypeMap { get; }

        public string SourceMemberName { get; }

        public string DestinationMemberName { get; }

        public IQueryModelFilterOperation Operation { get; }

        public bool Equals(NDataOperationTranslationContext other) {
            // Member names compare by string value, TypeMap by Object.Equals and Operation by its
            // own Equals.
            return other != null &&
                    Object.Equals(this.TypeMap, other.TypeMap) &&
                   other.SourceMemberName == this.SourceMemberName &&
                   other.DestinationMemberName == this.DestinationMemberName &&
                   other.Operation.Equals(this.Operation);
        }
    }
}
