/*
 * A value type that pairs a table name with a zone name to place a ticket. Two locations are equal
 * when both names match exactly under the == comparison for strings. The hash uses the same
 * FNV-style mixing as the other models.
 */
using System;

namespace CyroRex.Portos.Core.Models
{
    public struct TicketLocation : IEquatable<TicketLocation>
    {
        public TicketLocation(string tableName, string zoneName)
        {
            TableName = tableName;
            ZoneName = zoneName;
        }

        public string TableName { get; }

        public string ZoneName { get; }

        /// <summary>
        /// Only boxed TicketLocation values can be equal. Any other type, and null, give false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is TicketLocation && Equals((TicketLocation)obj);
        }

        public bool Equals(TicketLocation other)
        {
            return TableName == other.TableName &&
                   ZoneName == other.ZoneName;
        }

        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                int hash = (int)2166136261 * 16777619;
                hash = ((hash ^ TableName?.GetHashCode()) ?? 0) * 16777619;
                hash = (hash ^ ZoneName?.GetHashCode()) ?? 0;
                return hash;
            }
        }

        public static bool operator ==(TicketLocation t1, TicketLocation t2)
        {
            return t1.Equals(t2);
        }

        public static bool operator !=(TicketLocation t1, TicketLocation t2)
        {
            return !(t1 == t2);
        }

        /// <summary>
        /// For example, zone "Terrace" and table "T4" give "ZoneName: 'Terrace', TableName: 'T4'".
        /// </summary>
        public override string ToString()
        {
            return "ZoneName: '" + ZoneName + "', TableName: '" + TableName + "'";
        }
    }
}
