/*
 * Matches customers by the serial number of any card they hold. The operation decides each
 * customer in PassesValue. The query-model filter either builds its own operation or gets one by
 * filter name from an operation provider.
 */
using CyroRex.NData;
using CyroRex.NData.Operations;
using CyroRex.NData.Providers;
using System.Linq;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class CustomerCardSerialNumberQueryModelFilter : SingleOperationQueryModelFilter<CustomerCardSerialNumberFilterOperation, string, Customer>
    {
        public CustomerCardSerialNumberQueryModelFilter()
            : base(new CustomerCardSerialNumberFilterOperation())
        { }

        public CustomerCardSerialNumberQueryModelFilter(CustomerCardSerialNumberFilterOperation operation)
            : base(operation)
        { }

        public CustomerCardSerialNumberQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        { }
    }

    public class CustomerCardSerialNumberFilterOperation : SingleArgumentQueryModelFilterOperation<string, Customer>
    {
        #region Constants

        /// <summary>
        /// Returned by OperationName, so this key identifies the operation to the rest of the query
        /// model.
        /// </summary>
        public const string Name = "Customer.Card.SerialNumber";

        #endregion

        #region Constructors

        public CustomerCardSerialNumberFilterOperation() { }

        /// <summary>
        /// The given value becomes the argument that SerialNumber exposes and PassesValue compares
        /// against.
        /// </summary>
        public CustomerCardSerialNumberFilterOperation(string cardId)
            : base(cardId)
        { }

        #endregion

        #region Properties

        /// <inheritdoc />
        public override string OperationName => Name;

        public string SerialNumber
        {
            get => Arg;
            set => Arg = value;
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        protected override bool PassesValue(Customer customer)
        {
            // A null customer fails the filter instead of throwing.
            if (customer == null)
            {
                return false;
            }

            // Each card is compared with exact, case-sensitive string equality, so a customer with
            // no cards fails. Cards is enumerated directly, so it must not be null.
            return customer.Cards.Any(i => i.SerialNumber == SerialNumber);
        }

        #endregion
    }
}
