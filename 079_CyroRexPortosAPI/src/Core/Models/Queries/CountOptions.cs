namespace CyroRex.Portos.API.Core.Models.Queries
{
    /// <summary>
    /// Specifies count options.
    /// </summary>
    public struct CountOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CountOptions" /> struct.
        /// </summary>
        /// <param name="count">if set to <c>true</c> [count].</param>
        public CountOptions(bool count = false)
        {
            // A default struct value, which also gives Count false, means no count is asked for.
            Count = count;
        }

        /// <summary>
        /// Gets a value indicating whether the count options is specified.
        /// </summary>
        /// <value>
        /// <c>true</c> if [count]; otherwise, <c>false</c>.
        /// </value>
        public bool Count { get; }

        /// <summary>
        /// Converts the count options to boolean.
        /// </summary>
        /// <param name="options">The count options.</param>
        /// <returns>
        /// The value of <see cref="Count"/>.
        /// </returns>
        public static implicit operator bool(CountOptions options)
        {
            // These implicit conversions let CountOptions be used where a bool or bool? is
            // expected, and the other way round.
            return options.Count;
        }

        /// <summary>
        /// Converts the boolean to count options.
        /// </summary>
        /// <param name="count">if set to <c>true</c> [count].</param>
        /// <returns></returns>
        public static implicit operator CountOptions(bool count)
        {
            return new CountOptions(count);
        }

        /// <summary>
        /// Converts the count options to nullable boolean.
        /// </summary>
        /// <param name="options">The count options.</param>
        /// <returns>
        /// The value of <see cref="Count"/>.
        /// </returns>
        public static implicit operator bool? (CountOptions options)
        {
            return options.Count;
        }

        /// <summary>
        /// Converts the nullable boolean to count options.
        /// </summary>
        /// <param name="count">if set to <c>true</c> [count].</param>
        /// <returns></returns>
        public static implicit operator CountOptions(bool? count)
        {
            // A null request maps to false, so an omitted count option means no count.
            return new CountOptions(count ?? false);
        }
    }
}
