using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.NData.Operations
{
    /// <summary>
    /// An operation that tests the value against one argument holding a set of values.
    /// </summary>
    public abstract class SingleEnumerableArgumentQueryModelFilterOperation : QueryModelFilterOperation
    {
        protected SingleEnumerableArgumentQueryModelFilterOperation(Type valueType, IEnumerable<object> arg) : base(valueType)
        {
            Arg = arg;
        }

        /// <summary>
        /// The values are copied when set, so later changes to the source don't show through.
        /// </summary>
        public IEnumerable<object> Arg
        {
            get => (IEnumerable<object>)Args.FirstOrDefault();
            set
            {
                ValidateArg(value);
                Args = new object[] { value?.ToArray() };
            }
        }

        protected virtual void ValidateArg(IEnumerable<object> arg)
        {
        }

        protected sealed override bool PassesValue(object value) => PassesValue(value, Arg);

        protected abstract bool PassesValue(object value, IEnumerable<object> arg);
    }
}
