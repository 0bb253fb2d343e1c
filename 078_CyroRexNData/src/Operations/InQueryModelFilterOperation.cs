/*
 * Membership filter operation: a value passes when the enumerable argument holds an element equal
 * to it under the stored comparer. The argument is validated so that every non-null element is
 * assignable to the operation's value type. Lookup is a linear Contains over the argument.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CyroRex.Collections.Comparers;
using CyroRex.NData.Comparers;

namespace CyroRex.NData.Operations
{
    public class InQueryModelFilterOperation : SingleEnumerableArgumentQueryModelFilterOperation
    {
        private readonly IEqualityComparer<object> comparer;
        private readonly CollectionComparer<object> collectionComparer;
		
        public InQueryModelFilterOperation(Type valueType, IEnumerable<object> arg) :
            this(valueType, arg, (IEqualityComparer<object>)DefaultEqualityComparer.Instance) {}
		
        internal InQueryModelFilterOperation(Type valueType, IEnumerable<object> arg, IEqualityComparer<object> comparer)
            : base(valueType, arg)
        {
            this.comparer = comparer ?? throw new ArgumentNullException(nameof(comparer));
			
            collectionComparer = new CollectionComparer<object>(CollectionOrderComparision.Irrespective, comparer);
        }
		
        public override string OperationName => QueryModelFilterOperations.In;

        protected override void ValidateArg(IEnumerable<object> arg)
        {
            if (!arg.All(IsValueValid))
            {
                throw new ArgumentException("Invalid value.", nameof(arg));
            }
        }
		
        /// <summary>
        /// Null elements are accepted. A non-null element must be of the value type or a type
        /// derived from it; for example, a string element fails for an operation over int.
        /// </summary>
        private bool IsValueValid(object value)
        {
            if (value != null)
            {
                var valueType = value.GetType().GetTypeInfo();

                return ValueType.GetTypeInfo().IsAssignableFrom(valueType);
            }

            return true;
        }
		
        protected override bool PassesValue(object value, IEnumerable<object> arg)
        {
            // A null argument makes every value fail rather than throwing.
            return arg != null && arg.Contains(value, comparer);
        }
    }
}
