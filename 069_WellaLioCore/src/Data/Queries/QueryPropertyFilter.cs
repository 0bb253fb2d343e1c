/*
 * Carries a value together with a flag saying whether it is set, so an unset entry stays distinct
 * from one set to the default or null value.
 */
namespace WellaLio.Core.Data.Queries
{
    public class QueryPropertyFilter<T>
    {
        #region Fields

        private readonly T value;
        private readonly bool hasValue;

        #endregion

        #region Constructors

        /// <summary>
        /// Starts unset, holding the type's default value.
        /// </summary>
        public QueryPropertyFilter()
        {
            this.value = default(T);
            this.hasValue = false;
        }

        public QueryPropertyFilter(T value, bool hasValue)
        {
            this.value = value;
            this.hasValue = hasValue;
        }

        #endregion

        #region Properties

        public T Value
        {
            get { return value; }
        }

        public bool HasValue
        {
            get { return hasValue; }
        }

        #endregion
    }
}
