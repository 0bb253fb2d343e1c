/*
 * Carries the outcome of looking up an index table: a flag saying whether a value was produced,
 * and the IndexTableInfo itself. Success wraps a given info with the flag set, while Failed
 * returns a shared default instance with the flag clear and no info. Equality compares the flag
 * and the info, relying on IndexTableInfo.Equals to handle null.
 */
using System;

namespace WellaLio.StorageManagement.Migrations.Domain
{
    internal struct IndexTableInfoResult : IEquatable<IndexTableInfoResult>
    {
        /// <summary>
        /// Never assigned, so it keeps the default struct value: isSet false and indexTableInfo
        /// null.
        /// </summary>
        private static readonly IndexTableInfoResult failed;
        
        private readonly bool isSet;
        private readonly IndexTableInfo indexTableInfo;

        /// <summary>
        /// Takes the flag and the info as given, without checking one against the other.
        /// </summary>
        public IndexTableInfoResult(bool isSet , IndexTableInfo indexTableInfo)
        {
            this.isSet = isSet;
            this.indexTableInfo = indexTableInfo;
        }

        public bool IsSet => isSet;

        public IndexTableInfo IndexTableInfo => indexTableInfo;

        public override int GetHashCode()
        {
            var hashCode = unchecked((int)2166136261 * 16777619);

            hashCode = ((hashCode ^ IsSet.GetHashCode()) * 16777619);
            // With a null info the lifted XOR gives null, and ?? 0 sets the whole hash to 0, so
            // every Failed() result hashes to 0.
            hashCode = (hashCode ^ IndexTableInfo?.GetHashCode()) ?? 0;

            return hashCode;
        }

        public override bool Equals(object obj) => obj is IndexTableInfoResult other && Equals(other);

        public bool Equals(IndexTableInfoResult other) => Equals(this , other);

        public static bool Equals(IndexTableInfoResult first , IndexTableInfoResult second)
        {
            return (first.IsSet == second.IsSet) && IndexTableInfo.Equals(first.IndexTableInfo , second.IndexTableInfo);
        }

        public static bool operator == (IndexTableInfoResult first , IndexTableInfoResult second) => Equals(first , second);
        
        public static bool operator != (IndexTableInfoResult first , IndexTableInfoResult second) => !Equals(first , second);

        public static IndexTableInfoResult Failed() => failed;

        public static IndexTableInfoResult Success(IndexTableInfo indexTableInfo) => new IndexTableInfoResult(true, indexTableInfo);
    }
}
