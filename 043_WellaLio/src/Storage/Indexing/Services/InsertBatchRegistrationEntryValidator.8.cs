/*
 * Declares a nested contract inside the partial validator that binds an equatable key to a pointer
 * to an entry of a given type. Both members are read-only.
 */
using Microsoft.Extensions.Logging;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Entities;
using System;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed partial class InsertBatchRegistrationEntryValidator : IInsertBatchRegistrationEntryValidator
    {
        internal interface IEntryDuplicateContext<TKey, TEntry> where TKey : IEquatable<TKey> where TEntry : Entry
        {
            TKey Key { get; }

            IEntryPointer<TEntry> EntryPointer { get; }
        }
    }
}
