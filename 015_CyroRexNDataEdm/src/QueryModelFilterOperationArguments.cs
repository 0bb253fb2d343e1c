/*
 * Read-only list of parsed arguments exposed as argument descriptions. Indexing, count and
 * enumeration all delegate to the inner list built at construction. The parser creates one per
 * operation, and an empty instance stands for an operation without arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CyroRex.Collections.Extensions;

namespace CyroRex.NData.Edm
{
    public class QueryModelFilterOperationArguments : 
        IQueryModelFilterOperationArgumentsDescription,
        IReadOnlyList<IQueryModelFilterOperationArgumentDescription>
    {
        /// <summary>
        /// Stored as concrete arguments and exposed through their description interface.
        /// </summary>
        private readonly IReadOnlyList<QueryModelFilterOperationArgument> args;

        public QueryModelFilterOperationArguments()
            : this(new QueryModelFilterOperationArgument[0])
        {
        }

        public QueryModelFilterOperationArguments(QueryModelFilterOperationArgument arg)
            : this(new QueryModelFilterOperationArgument[] { arg })
        {
            // This check runs after the chained constructor has run, so a null arg is rejected
            // before the instance can be used.
            if (arg == null)
            {
                throw new ArgumentNullException(nameof(arg));
            }
        }

        public QueryModelFilterOperationArguments(IEnumerable<QueryModelFilterOperationArgument> args)
        {
            if(args == null)
            {
                throw new ArgumentNullException(nameof(args));
            }

            // Null items inside the sequence are not checked.
            this.args = args.ToReadOnlyCollection();
        }

        public IQueryModelFilterOperationArgumentDescription this[int index]
        {
            get => this.args[index];
        }

        public int Count => this.args.Count;

        /// <summary>
        /// The inner enumerator converts to the description type through interface covariance,
        /// because each argument implements the description interface.
        /// </summary>
        public IEnumerator<IQueryModelFilterOperationArgumentDescription> GetEnumerator()
        {
            return this.args.GetEnumerator();

        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.args.GetEnumerator();
        }
    }
}
