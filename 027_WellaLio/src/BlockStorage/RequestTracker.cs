/*
 * Keeps a lock-guarded set of pending requests that are grouped by OriginUUID. Requests are added
 * singly or in batches. Looking one up by its UUID removes and returns its whole origin group. A
 * fingerprint hashes the distinct origin IDs, so equal groups give equal strings whatever the
 * insertion order. Every access takes the same lock on the set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commands;
using Messages;
using Microsoft.Extensions.Logging;
using Utilities;

namespace BlockStorage
{
    internal sealed class RequestTracker : IRequestSet
    {
        private readonly ILogger _Logger;
        private readonly HashSet<Request> _RoutingNotes;
        public RequestTracker(ILogger logger)
        {
            _Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _RoutingNotes = new HashSet<Request>();
        }

        public RequestTracker Track(Request note)
        {
            if (note is null)
            {
                throw new ArgumentNullException(nameof(note));
            }

            lock (_RoutingNotes)
            {
                _RoutingNotes.Add(note);
                _Logger.LogDebug(Strings.Vg(), note.UUID, note.OriginUUID, _RoutingNotes.Count);
            }

            return this;
        }

        /// <summary>
        /// Holds the lock for the whole batch so other callers never see half of it. Track
        /// re-enters the same lock, which Monitor allows. A null element throws in Track and leaves
        /// the earlier elements added.
        /// </summary>
        public RequestTracker TrackRange(IEnumerable<Request> notes)
        {
            lock (_RoutingNotes)
            {
                foreach (Request note in notes)
                {
                    Track(note);
                }
            }

            return this;
        }

        /// <summary>
        /// Finds any request whose UUID matches case-insensitively, then removes and returns every
        /// request sharing its OriginUUID, including itself. An unknown UUID returns an empty list
        /// and changes nothing.
        /// </summary>
        public IReadOnlyList<Request> TakeByUuid(string uuid)
        {
            IReadOnlyList<Request> lresult;
            lock (_RoutingNotes)
            {
                Request requestRecord = _RoutingNotes.FirstOrDefault(y => System.StringComparer.OrdinalIgnoreCase.Equals(y.UUID, uuid));
                if (requestRecord is not null)
                {
                    var results = _RoutingNotes.Where(y => System.StringComparer.OrdinalIgnoreCase.Equals(y.OriginUUID, requestRecord.OriginUUID)).ToList();
                    foreach (Request requestRecordToRemove in results)
                    {
                        _ = _RoutingNotes.Remove(requestRecordToRemove);
                    }

                    _Logger.LogDebug(Strings.VH(), results.Count, requestRecord.OriginUUID, _RoutingNotes.Count);
                    return results;
                }

                lresult = Array.Empty<Request>();
            }

            return lresult;
        }

        internal void Untrack(Request note)
        {
            lock (_RoutingNotes)
            {
                _ = _RoutingNotes.Remove(note);
            }
        }

        public void Clear()
        {
            lock (_RoutingNotes)
            {
                _Logger.LogDebug(Strings.Vh());
                _RoutingNotes.Clear();
            }
        }

        public string GetFingerprint()
        {
            lock (_RoutingNotes)
            {
                // Origin IDs are sorted and then de-duplicated case-insensitively, so the joined
                // string depends only on which origins are present and not on the order they were
                // tracked.
                IEnumerable<string> t = _RoutingNotes.Select(static x => x.OriginUUID).OrderBy(static id => id).Distinct(StringComparer.OrdinalIgnoreCase);
                string str = string.Join(Strings.Cy(), t);
                _Logger.LogDebug(Strings.VI(), t, _RoutingNotes.Count);
                return Hashing.Sha1HexFromString(str, global::System.Text.Encoding.UTF8);
            }
        }

        IRequestSet IRequestSet.A(Request note)
        {
            return Track(note);
        }

        /// <summary>
        /// Removes the matching origin group as TakeByUuid does and returns this set for chaining.
        /// </summary>
        IRequestSet IRequestSet.A(string uuid)
        {
            TakeByUuid(uuid);
            return this;
        }
    }
}
