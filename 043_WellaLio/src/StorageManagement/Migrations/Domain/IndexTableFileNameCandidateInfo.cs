/*
 * Describes one file path examined as an index table file: whether it is a candidate, whether it
 * is the default, and which version it holds. Instances come only from the CreateCandidate and
 * CreateDefault factories, both of which pass isCandidate as true. The private constructor rejects
 * inconsistent combinations of flags and version. Equality and hashing take all four properties
 * into account, with the path compared ordinally.
 */
using System;

namespace WellaLio.StorageManagement.Migrations.Domain
{
    internal sealed class IndexTableFileNameCandidateInfo : IEquatable<IndexTableFileNameCandidateInfo>
    {
        /// <summary>
        /// Checks run in order: the path must be non-empty, a default entry must be a candidate, a
        /// non-candidate must carry no version, and a candidate must carry one.
        /// </summary>
        private IndexTableFileNameCandidateInfo(string filePath , bool isCandidate , bool isDefault , IndexTableVersion? version)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentException("File name can not be empty." , nameof(filePath));
            }

            if (isDefault && !isCandidate)
            {
                throw new ArgumentException("Can not be default when not candidate." , nameof(isDefault));
            }

            if (!isCandidate && version.HasValue)
            {
                throw new ArgumentException("Must be empty when not default." , nameof(version));
            }

            if (isCandidate && !version.HasValue)
            {
                throw new ArgumentNullException(nameof(version));
            }

            FilePath = filePath;
            IsCandidate = isCandidate;
            IsDefault = isDefault;
            Version = version;
        }

        public string FilePath { get; }

        public bool IsCandidate { get; }

        public bool IsDefault { get; }

        public IndexTableVersion? Version { get; }

        public override int GetHashCode()
        {
            // Seeds the hash with the 32-bit FNV offset basis times the FNV prime, computed
            // unchecked so the overflow wraps. Each later step XORs a field in and multiplies by
            // the prime.
            var hashCode = unchecked((int)2166136261 * 16777619);

            // FilePath?.GetHashCode() is an int?, so the lifted arithmetic yields null for a null
            // path, and ?? 0 turns that into 0.
            hashCode = ((hashCode ^ (FilePath?.GetHashCode())) * 16777619) ?? 0;
            hashCode = (hashCode ^ IsCandidate.GetHashCode()) * 16777619;
            hashCode = (hashCode ^ IsDefault.GetHashCode()) * 16777619;
            hashCode = (hashCode ^ Version?.GetHashCode()) ?? 0;

            return hashCode;
        }

        public override bool Equals(object obj) => Equals(obj as IndexTableFileNameCandidateInfo);

        public bool Equals(IndexTableFileNameCandidateInfo other) => Equals(this , other);

        /// <summary>
        /// The reference check also covers both arguments being null. Version is compared through
        /// object.Equals, so two null versions count as equal.
        /// </summary>
        public static bool Equals(IndexTableFileNameCandidateInfo first , IndexTableFileNameCandidateInfo second)
        {
            if (ReferenceEquals(first , second))
            {
                return true;
            }

            if (first is null || second is null)
            {
                return false;
            }

            return   
                string.Equals(first.FilePath, second.FilePath, StringComparison.Ordinal) && 
                first.IsCandidate == second.IsCandidate && 
                first.IsDefault == second.IsDefault &&
                object.Equals(first.Version, second.Version);
        }

        public static bool operator == (IndexTableFileNameCandidateInfo first , IndexTableFileNameCandidateInfo second) =>
            Equals(first , second);

        public static bool operator != (IndexTableFileNameCandidateInfo first , IndexTableFileNameCandidateInfo second) =>
            !Equals(first , second);

        /// <summary>
        /// Passes the default IndexTableVersion rather than null, so the resulting Version has a
        /// value and the constructor's candidate check passes.
        /// </summary>
        public static IndexTableFileNameCandidateInfo CreateCandidate(string filePath) =>
            CreateCandidate(filePath , default(IndexTableVersion));

        public static IndexTableFileNameCandidateInfo CreateCandidate(string filePath , IndexTableVersion version) =>
            new IndexTableFileNameCandidateInfo(filePath , true , false , version);

        public static IndexTableFileNameCandidateInfo CreateDefault(string filePath , IndexTableVersion version) =>
            new IndexTableFileNameCandidateInfo(filePath , true , true , version);
    }
}
