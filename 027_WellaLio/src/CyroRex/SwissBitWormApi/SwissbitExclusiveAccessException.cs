using System.Globalization;

namespace CyroRex.SwissbitWormApi
{
    /// <summary>
    /// Represents an exception that is thrown when trying to retrieve exclusive access to the Swissbit device.
    /// </summary>
    public class SwissbitExclusiveAccessException : SwissbitCommandFailedException
    {
        #region public constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SwissbitExclusiveAccessException"/> class with a specified <see cref="WormApiError"/>.
        /// </summary>
        /// <param name="error">The error.</param>
        public SwissbitExclusiveAccessException(WormApiError error) : base(error, (CultureInfo?)null) { }

        #endregion
    }
}
