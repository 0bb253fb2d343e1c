/*
 * Keeps a process-wide registry of ErrorCode entries, and every read and write takes a lock on the
 * one collection. Add refuses an entry whose name or value is already present, so both stay
 * unique. Name lookups compare ordinally and case-sensitively, and TryParse tries a name before an
 * integer value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.API
{
    internal static class ErrorCodes
    {
        private static readonly ICollection<ErrorCode> codes = new System.Collections.ObjectModel.Collection<ErrorCode>();

        public static void Add (ErrorCode code)
        {
            lock (codes)
            {
                // Both lookups take the same lock again; Monitor locks are reentrant, so the
                // thread that holds it does not block.
                if (TryFindByName (code.Name, out _) || TryFindByValue (code.Value, out _))
                    throw new InvalidOperationException ("Item with same name or value already exists.");

                codes.Add (code);
            }
        }

        public static bool TryFindByName (string name, out ErrorCode errorCode)
        {
            lock (codes)
            {
                errorCode = codes.FirstOrDefault (i => StringComparer.Ordinal.Equals (name, i.Name));
                return errorCode != default;
            }
        }

        public static bool TryFindByValue (int value, out ErrorCode errorCode)
        {
            lock (codes)
            {
                errorCode = codes.FirstOrDefault (i => StringComparer.Ordinal.Equals (value, i.Value));
                return errorCode != default;
            }
        }

        public static bool TryParse (string nameOrValue, out ErrorCode code)
        {
            lock (codes)
            {
                // Names win: the text 42 first matches an entry named 42 if one exists, and
                // otherwise parses to 42 and is looked up by value. Text that is neither returns
                // false.
                if (TryFindByName (nameOrValue, out code))
                    return true;
                else if (int.TryParse (nameOrValue, out int value))
                    return TryFindByValue (value, out code);
                else
                    return false;
            }
        }

        internal static IEnumerable<ErrorCode> GetItems ()
        {
            lock (codes)
            {
                // Returns an array copy, so enumeration needs no lock while Add runs.
                return codes.ToArray ();
            }
        }
    }
}
