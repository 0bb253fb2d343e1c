namespace CyroRex.NData
{
    /// <summary>
    /// The names of the built-in filter operations, as written in queries (e.g. "eq:5").
    /// </summary>
    public class QueryModelFilterOperations : Enumeration
    {
        /// <summary>
        /// Each name is the prefix written in queries, e.g. "gte:10". Renaming one changes which
        /// query text maps to the operation. The ids run 1 to 8.
        /// </summary>
        public static readonly QueryModelFilterOperations Equal = new QueryModelFilterOperations(1, "eq");
        public static readonly QueryModelFilterOperations NotEqual = new QueryModelFilterOperations(2, "neq");
        public static readonly QueryModelFilterOperations GreaterThan = new QueryModelFilterOperations(3, "gt");
        public static readonly QueryModelFilterOperations GreaterThanOrEqual = new QueryModelFilterOperations(4, "gte");
        /// <summary>
        /// "Lower" is used here in the sense of less than: "lt" and "lte".
        /// </summary>
        public static readonly QueryModelFilterOperations LowerThan = new QueryModelFilterOperations(5, "lt");
        public static readonly QueryModelFilterOperations LowerThanOrEqual = new QueryModelFilterOperations(6, "lte");
        public static readonly QueryModelFilterOperations In = new QueryModelFilterOperations(7, "in");
        public static readonly QueryModelFilterOperations NotIn = new QueryModelFilterOperations(8, "nin");

        public QueryModelFilterOperations()
        {
        }

        private QueryModelFilterOperations(int id, string name) : base(id, name)
        {
        }
    }
}
