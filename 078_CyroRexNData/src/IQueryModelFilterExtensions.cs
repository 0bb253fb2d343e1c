namespace CyroRex.NData
{
    /// <summary>
    /// Copies operations one by one; adding a filter to itself would enumerate it while adding to
    /// it.
    /// </summary>
    public static class IQueryModelFilterExtensions
    {
        /// <summary>
        /// Adds operations defined in the specified filter to current filter.
        /// </summary>
        /// <typeparam name="TValue">The type of value.</typeparam>
        /// <param name="self">The filter.</param>
        /// <param name="filter">The filter to take operations from.</param>
        public static void AddOperations<TValue>(this IQueryModelFilter<TValue> self, IQueryModelFilter<TValue> filter)
        {
            if(self == null)
                throw new System.ArgumentNullException(nameof(self));

            if(filter == null)
                throw new System.ArgumentNullException(nameof(filter));

            foreach(var operation in filter)
                self.AddOperation(operation);
        }
    }
}
