/*
 * Filter for Session queries over a single member, SessionId. Two filters are equal when their
 * SessionId filters are equal.
 */
using System;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.API.Infrastructure.Models;
using CyroRex.NData;

namespace CyroRex.Portos.API.Controllers 
{
    public class SessionQueryFilter : QueryFilter<Session>, IEquatable<SessionQueryFilter>
    {
        public SessionQueryFilter()
            : this(new CyroRex.NData.Providers.NoOpQueryModelFilterOperationProvider())
        {

        }

        public SessionQueryFilter(CyroRex.NData.Providers.IQueryModelFilterOperationProvider operationProvider)
            : base(operationProvider)
        {
            // GetFilterFor binds the filter named SessionId to the SessionId member.
            this.SessionId = GetFilterFor<string>(nameof(SessionId), x => x.SessionId);
        }

        public IQueryModelMemberFilter<Session, string> SessionId { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as SessionQueryFilter);
        }

        /// <summary>
        /// Any other filter type yields false through the as cast.
        /// </summary>
        public override bool Equals(QueryFilter<Session> other)
        {
            return Equals(other as SessionQueryFilter);
        }

        public bool Equals(SessionQueryFilter other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Object.Equals also treats two null SessionId filters as equal.
            return Object.Equals(this.SessionId, other.SessionId);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int result = -2128831035;
                // Because ?? binds looser than ^, a null SessionId makes the whole expression 0.
                // unchecked lets the multiply wrap.
                result = result * 16777619 ^ SessionId?.GetHashCode() ?? 0;
                return result;
            }
        }
    }
}
