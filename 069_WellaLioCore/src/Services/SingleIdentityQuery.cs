using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using System;


namespace WellaLio.Core.Services
{
    /// <summary>
    /// Represents a query for receipts that act as a single identity.
    /// </summary>
    public sealed class SingleIdentityQuery
    {
        /// <summary>
        /// Both fields are set once in the constructor and are never null afterwards, so consumers
        /// need no null checks.
        /// </summary>
        private readonly ORPCode cashRegisterCode;
        private readonly DateTimeOffsetRange validAt;

        /// <summary>
        /// Intializes new instance of SingleIdentityQuery for specified cash register registered at specific time.
        /// </summary>
        /// <param name="cashRegisterCode">The cash register code.</param>
        /// <param name="validAt">The validity time range.</param>
        public SingleIdentityQuery(ORPCode cashRegisterCode, DateTimeOffsetRange validAt)
        {
            // Null for either argument is rejected up front. The code and the range are kept as
            // passed, with no further checks on their contents.
            this.cashRegisterCode = cashRegisterCode ?? throw new ArgumentNullException(nameof(cashRegisterCode));
            this.validAt          = validAt          ?? throw new ArgumentNullException(nameof(validAt));
        }

        /// <summary>
        /// Gets the cash register code.
        /// </summary>
        public ORPCode CashRegisterCode => cashRegisterCode;

        /// <summary>
        /// Gets the time scope.
        /// </summary>
        public DateTimeOffsetRange ValidAt => validAt;
    }
}
