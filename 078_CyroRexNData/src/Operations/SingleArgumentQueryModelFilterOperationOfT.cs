namespace CyroRex.NData.Operations
{
    /// <summary>
    /// A typed operation with one argument, e.g. a search text tested against a whole model.
    /// </summary>
    public abstract class SingleArgumentQueryModelFilterOperation<TArg, TValue> : QueryModelFilterOperation<TValue>
    {
        protected SingleArgumentQueryModelFilterOperation()
        {
        }

        protected SingleArgumentQueryModelFilterOperation(TArg arg) : base(new object[] { arg })
        {
        }

        public TArg Arg
        {
            get => Args.Count > 0 ? (TArg)Args[0] : default;
            set => Args = new object[] { value };
        }
    }
}
