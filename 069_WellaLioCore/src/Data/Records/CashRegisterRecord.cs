/*
 * Abstract base for records that expose GetDIC and a cash-register code on top of a creation date.
 */
namespace WellaLio.Core.Data.Records
{
    public abstract class CashRegisterRecord : Record
    {
        #region Public methods

        public abstract TaxNumber GetDIC();
        public abstract ORPCode GetCashRegisterCode();

        #endregion
    }
}
