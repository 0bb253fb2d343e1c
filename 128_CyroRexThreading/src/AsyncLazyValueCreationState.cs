namespace CyroRex.Threading
{
    /// <summary>
    /// Represents state of value creation for <see cref="AsyncLazy{T}"/> instance.
    /// </summary>
    public enum AsyncLazyValueCreationState
    {
        /// <summary>
        /// Indicates <see cref="AsyncLazy{T}"/> instance that has not started Value creation.
        /// </summary>
        NotCreated = 0,

        /// <summary>
        /// Indicates <see cref="AsyncLazy{T}"/> instance that is accessing value for the first time.
        /// </summary>
        Creating = 1,

        /// <summary>
        /// Indicates <see cref="AsyncLazy{T}"/> instance that has created Value.
        /// </summary>
        Created = 2,
    }
}
