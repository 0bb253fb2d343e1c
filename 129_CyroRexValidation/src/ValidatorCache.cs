/*
 * Holds one shared validator instance per validator type in a thread-safe dictionary.
 */
using System;
using System.Collections.Concurrent;

namespace CyroRex.Validation
{
    public static class ValidatorCache
    {
        private static readonly ConcurrentDictionary<Type, IValidator> cache = new ConcurrentDictionary<Type, IValidator>();


        public static TValidator GetOrCreateValidator<TValidator>() where TValidator : IValidator, new()
        {
            // The value argument is evaluated before GetOrAdd, so a new validator is constructed
            // on every call and discarded when a cached one already exists.
            return (TValidator) cache.GetOrAdd(typeof(TValidator), CreateValidator<TValidator>());
        }


        private static TValidator CreateValidator<TValidator>() where TValidator : IValidator, new()
        {
            return Activator.CreateInstance<TValidator>();
        }
    }
}
