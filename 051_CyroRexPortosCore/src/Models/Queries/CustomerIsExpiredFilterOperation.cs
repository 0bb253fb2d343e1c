/*
 * Selects customers whose expiry state at the moment of evaluation equals the requested flag. True
 * keeps expired customers and false keeps the others.
 */
using CyroRex.NData;
using CyroRex.NData.Operations;
using CyroRex.NData.Providers;
using System;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class CustomerIsExpiredFilterOperation : SingleArgumentQueryModelFilterOperation<bool, Customer>
    {
        #region Constants

        public const string Name = "Customer.IsExpired";

        #endregion

        #region Constructors

        public CustomerIsExpiredFilterOperation()
        { }

        public CustomerIsExpiredFilterOperation(bool isExpired)
            : base(isExpired)
        { }

        #endregion

        #region Properties

        /// <inheritdoc />
        public override string OperationName => Name;

        public bool IsExpired
        {
            get => Arg;
            set => Arg = value;
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        protected override bool PassesValue(Customer customer)
        {
            // Null customers fail whichever flag is set.
            if (customer == null)
            {
                return false;
            }

            // Read from the current UTC clock on every call, so the same customer can pass now and
            // fail later with no change to the filter.
            var actual = customer.IsExpired(DateTime.UtcNow);

            return IsExpired == actual;
        }

        #endregion
    }
}
