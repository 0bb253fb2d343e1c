/*
 * Queues argument pairs with Add, then calls the subclass's Method once per pair through
 * InvokeAll, in insertion order. Every call runs even when earlier ones throw. Thrown exceptions
 * are gathered and rethrown together as one AggregateException, and then no results are returned.
 * The queue is never cleared, so a second InvokeAll repeats every call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CyroRex.mPOS.OrderManagement
{
    internal abstract class FuncInvoker<T1, T2, TResult>
    {
        private readonly ICollection<Tuple<T1, T2>> args;

        protected abstract Func<T1, T2, TResult> Method { get; }

        public FuncInvoker()
        {
            args = new Collection<Tuple<T1, T2>>();
        }

        public void Add(T1 param1, T2 param2)
        {
            var arg = new Tuple<T1, T2>(param1, param2);
            args.Add(arg);
        }

        public TResult[] InvokeAll()
        {
            var exceptions = new Collection<Exception>();
            var results = new Collection<TResult>();

            // Read once, so a subclass's property getter runs a single time per InvokeAll.
            var method = Method;

            foreach (var arg in args)
            {
                try
                {
                    var result = method(arg.Item1, arg.Item2);
                    results.Add(result);
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }

            if (exceptions.Count > 0)
            {
                throw new AggregateException(exceptions);
            }

            return results.ToArray();
        }
    }
}
