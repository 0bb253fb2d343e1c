/*
 * Immutable table-and-zone pair that identifies where a ticket sits, compared by value. Two
 * locations are equal when both names match under ordinary case-sensitive string equality, and
 * ToString prints both names.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System;

    public struct TicketLocation : IEquatable<TicketLocation>
    {
        public TicketLocation(string tableName, string zoneName)
        {
            this.TableName = tableName;
            this.ZoneName = zoneName;
        }

        public string TableName { get; }
        
        public string ZoneName { get; }

        public override bool Equals(object obj)
        {
            // A boxed value of any other type, or null, is unequal.
            return obj is TicketLocation && this.Equals((TicketLocation)obj);
        }

        public bool Equals(TicketLocation other)
        {
            // A default-constructed location has both names null and equals any other default one.
            if ((this.TableName == other.TableName) &&
                (this.ZoneName == other.ZoneName))
            {
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Mixes both names in a fixed order using the FNV prime and offset basis, so swapping
            // table and zone changes the hash.
            const int p = 16777619;
            int hash = unchecked((int)2166136261).GetHashCode();

            hash = (hash * p) ^ this.TableName?.GetHashCode() ?? 0;
            hash = (hash * p) ^ this.ZoneName?.GetHashCode() ?? 0;
            
            return hash;
        }

        public static bool operator ==(TicketLocation t1, TicketLocation t2)
        {
            return t1.Equals(t2);
        }

        public static bool operator !=(TicketLocation t1, TicketLocation t2)
        {
            return !(t1 == t2);
        }

        public override string ToString()
        {
            return $"ZoneName: '{this.ZoneName}', TableName: '{this.TableName}'";
        }
    }
}
