/*
 * Records one cash movement as an amount of Money, a timestamp and a UserInfo snapshot of the
 * employee, validated by a shared CashTransferValidator. The static Create overloads turn a User
 * into UserInfo and pass it to the constructors. Equality, hashing and the operators compare
 * amount, date and employee together, and DeepClone keeps the original date.
 */
using System;
using CyroRex.Data;
using CyroRex.Math;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Validators;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class CashTransfer : DomainObject,
        CyroRex.Data.IDeepCloneable<CashTransfer>
    {
        #region Fields

        static readonly CashTransferValidator validator = new CashTransferValidator();

        private Money amount;
        private DateTime date;
        private UserInfo employee;

        #endregion

        public CashTransfer() : base(validator)
        {
        }

        /// <summary>
        /// Stamps the transfer with DateTime.Now, the local clock at construction. Two transfers
        /// built this way at different moments can therefore compare unequal even when the amount
        /// and employee are the same.
        /// </summary>
        public CashTransfer(Money amount, UserInfo employee) :
            this(amount, DateTime.Now, employee)
        {
        }

        /// <summary>
        /// Chains to the parameterless constructor so the validator reaches the base, then writes
        /// the fields directly instead of going through the property setters.
        /// </summary>
        public CashTransfer(Money amount, DateTime date, UserInfo employee) : this()
        {
            this.amount = amount;
            this.date = date;
            this.employee = employee;
        }

        #region Properties

        public Money Amount
        {
            get { return this.amount; }
            set { SetValue(ref this.amount, value); }
        }

        public DateTime Date
        {
            get { return this.date; }
            set { SetValue(ref this.date, value); }
        }

        public UserInfo Employee
        {
            get { return this.employee; }
            set { SetValue(ref this.employee, value); }
        }

        #endregion

        #region Methods

        public override bool Equals(object obj) => this.Equals(obj as CashTransfer);

        /// <summary>
        /// Amount and Employee are compared with their own == operators, so equality here depends
        /// on how Money and UserInfo define it.
        /// </summary>
        public bool Equals(CashTransfer other)
        {
            if (ReferenceEquals(this, other)) return true;

            return other != null
                && this.Amount == other.Amount
                && this.Date == other.Date
                && this.Employee == other.Employee;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = (int)2166136261;
                hash = (hash * 16777619) ^ this.Amount.GetHashCode();
                hash = (hash * 16777619) ^ this.Date.GetHashCode();
                hash = (hash * 16777619) ^ this.Employee?.GetHashCode() ?? 0;
                return hash;
            }
        }

        #endregion

        #region Statics

        public static bool operator ==(CashTransfer item1, CashTransfer item2)
        {
            if (ReferenceEquals(item1, item2))
                return true;
            if (item1 is null || item2 is null)
                return false;
            return item1.Equals(item2);
        }

        public static bool operator !=(CashTransfer item1, CashTransfer item2) =>
            !(item1 == item2);

        public static CashTransfer Create(Money amount, User employee)
        {
            var userInfo = UserInfo.Create(employee);
            return new CashTransfer(amount, userInfo);
        }

        public static CashTransfer Create(Money amount, DateTime date, User employee)
        {
            var userInfo = UserInfo.Create(employee);
            return new CashTransfer(amount, date, userInfo);
        }

        /// <summary>
        /// Uses the three-argument constructor so the clone keeps this Date instead of taking a new
        /// DateTime.Now. Amount is passed as is, and only Employee is cloned; a null employee stays
        /// null.
        /// </summary>
        public CashTransfer DeepClone()
        {
            return new CashTransfer(this.Amount, this.Date, this.Employee?.DeepClone());
        }

        object IDeepCloneable.DeepClone() => this.DeepClone();

        #endregion
    }
}
