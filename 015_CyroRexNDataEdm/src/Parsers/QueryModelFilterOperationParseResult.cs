/*
 * Holds one parsed operation, with its name and its argument list, and exposes that list through
 * the description interface under its interface type.
 */
using System;
using CyroRex.Collections.Extensions;

namespace CyroRex.NData.Edm.Parsers
{
    public class QueryModelFilterOperationParseResult : IQueryModelFilterOperationDescription
    {
        /// <summary>
        /// The name-only form supplies an empty argument list, so Args is never null.
        /// </summary>
        public QueryModelFilterOperationParseResult(string operationName)
            : this(operationName, new QueryModelFilterOperationArguments())

        {
        }

        public QueryModelFilterOperationParseResult(string operationName, QueryModelFilterOperationArguments args)
        {
            this.OperationName = operationName;
            this.Args = args ?? throw new ArgumentNullException(nameof(args));
        }

        /// <summary>
        /// The name may be null and can be replaced after parsing.
        /// </summary>
        public string OperationName { get; set; }

        public QueryModelFilterOperationArguments Args { get; }

        /// <summary>
        /// The explicit interface member returns the same instance as the public Args.
        /// </summary>
        IQueryModelFilterOperationArgumentsDescription IQueryModelFilterOperationDescription.Args => this.Args;

    }
}
