/*
 * Presents a registration filter fixed to the location type by wrapping a private
 * RegistrationFilter whose Type is forced to RegistrationType.Location. Every constructor stores a
 * deep clone, so the caller's filter and the wrapper never share the inner instance, and each
 * public property reads or writes straight through to that clone. Equality and hashing delegate to
 * the inner filter, ToRegistrationFilter hands out a fresh clone, and MatchesExchange lets
 * internal code test an exchange with the inner filter's Matches.
 */
using System;
using WellaLio.Core.Data.Records;
using WellaLio.Core.Extensions;

namespace WellaLio.Core.Data.Queries
{
    public sealed class LocationRegistrationFilter : IEquatable<LocationRegistrationFilter>, IDeepCloneable<LocationRegistrationFilter>
    {
        #region Fields

        private readonly RegistrationFilter innerFilter;

        #endregion

        #region Constructors

        /// <summary>
        /// Goes through the validating constructor, so a fresh RegistrationFilter also gets its
        /// Type forced to Location.
        /// </summary>
        public LocationRegistrationFilter()
            : this(new RegistrationFilter())
        {
        }

        public LocationRegistrationFilter(LocationRegistrationFilter filter)
        {
            if (filter == null)
                throw new ArgumentNullException(nameof(filter));

            innerFilter = filter.innerFilter.DeepClone();
        }

        public LocationRegistrationFilter(RegistrationFilter filter)
        {
            if (filter == null)
                throw new ArgumentNullException(nameof(filter));

            // A filter with no type, or one already set to Location, is accepted and any other
            // type throws; the clone then has its Type set, so even an untyped input ends up as
            // Location.
            if (filter.Type != null && filter.Type != RegistrationType.Location)
                throw new ArgumentException(Strings.InvalidRegistrationType, nameof(filter));

            innerFilter = filter.DeepClone();
            innerFilter.Type = RegistrationType.Location;
        }
        #endregion

        #region Public properties

        public Guid? Id
        {
            get { return innerFilter.Id; }
            set { innerFilter.Id = value; }
        }

        public ID ExternalId
        {
            get { return innerFilter.ExternalId; }
            set { innerFilter.ExternalId = value; }
        }

        public DateTimeOffsetRange Date
        {
            get { return innerFilter.Date; }
            set { innerFilter.Date = value; }
        }

        public ORPCode CashRegisterCode
        {
            get { return innerFilter.CashRegisterCode; }
            set { innerFilter.CashRegisterCode = value; }
        }

        public RegistrationRecordProcessStatus? ProcessStatus
        {
            get { return innerFilter.ProcessStatus; }
            set { innerFilter.ProcessStatus = value; }
        }

        #endregion

        #region Public methods

        public RegistrationFilter ToRegistrationFilter()
        {
            // Returns a clone so that changes to the result do not reach this filter's inner
            // state.
            return innerFilter.DeepClone();
        }

        public override int GetHashCode()
        {
            return innerFilter.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as LocationRegistrationFilter);
        }

        public bool Equals(LocationRegistrationFilter other)
        {
            return Equals(this, other);
        }

        public static bool Equals(LocationRegistrationFilter first, LocationRegistrationFilter second)
        {
            if (first == second)
                return true;

            if (first == null || second == null)
                return false;

            return first.innerFilter.Equals(second.innerFilter);
        }

        internal bool MatchesExchange(RegistrationExchange exchange)
        {
            return innerFilter.Matches(exchange);
        }

        public LocationRegistrationFilter DeepClone()
        {
            // Routes the clone through the RegistrationFilter constructor, so the copy is checked
            // again and cloned once more there.
            return new LocationRegistrationFilter(innerFilter.DeepClone());
        }

        object IDeepCloneable.DeepClone()
        {
            return this.DeepClone();
        }

        #endregion
    }
}
