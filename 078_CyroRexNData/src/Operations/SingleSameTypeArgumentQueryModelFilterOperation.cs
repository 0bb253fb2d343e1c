using System;

namespace CyroRex.NData.Operations
{
    /// <summary>
    /// An operation that compares the value with one argument of the value's own type.
    /// </summary>
    public abstract class SingleSameTypeArgumentQueryModelFilterOperation : SingleArgumentQueryModelFilterOperation
    {
        protected SingleSameTypeArgumentQueryModelFilterOperation(Type valueType, object arg) : base(valueType, arg)
        {
        }

        protected sealed override bool PassesValue(object value) => Passes(value, Arg);

        protected abstract bool Passes(object value, object arg);

        /// <summary>
        /// The argument must be of the value type (for a nullable value type, of its underlying
        /// type); null is accepted.
        /// </summary>
        protected override void ValidateArg(object arg)
        {
            base.ValidateArg(arg);

            var valueType = Nullable.GetUnderlyingType(ValueType) ?? ValueType;
            if (arg != null && !valueType.IsAssignableFrom(arg.GetType()))
            {
                throw new ArgumentException($"Invalid argument type. Expecting {ValueType} but got {arg.GetType()}.", nameof(arg));
            }
        }
    }
}
