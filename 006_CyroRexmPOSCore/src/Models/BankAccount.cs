/*
 * Holds one bank account's country, bank name, IBAN, account number and SWIFT code as a validated
 * domain object that is compared by value. Every setter goes through SetValue, and the shared
 * validator is handed to the base at construction. DeepClone, Equals, GetHashCode and the == and
 * != operators all work over the same five string fields, so two instances with the same field
 * values are interchangeable.
 */
using System;
using System.Linq.Expressions;
using CyroRex.Data;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Validators;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class BankAccount : DomainObject,
        IDeepCloneable<BankAccount>
    {
        #region Fields

        /// <summary>
        /// One validator instance is shared by every BankAccount; it is static and readonly, so it
        /// must not hold state for a single account.
        /// </summary>
        static readonly BankAccountValidator validator = new BankAccountValidator();

        string bankCountry;
        string bankName;
        string iban;
        string number;
        string swift;

        #endregion

        public BankAccount() : base(validator)
        {
        }

        #region Properties

        public string BankCountry
        {
            get { return this.bankCountry; }
            set { SetValue(ref this.bankCountry, value); }
        }

        public string BankName
        {
            get { return this.bankName; }
            set { SetValue(ref this.bankName, value); }
        }

        public string IBAN
        {
            get { return this.iban; }
            set { SetValue(ref this.iban, value); }
        }

        public string Number
        {
            get { return this.number; }
            set { SetValue(ref this.number, value); }
        }

        public string SWIFT
        {
            get { return this.swift; }
            set { SetValue(ref this.swift, value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies the five fields straight into the new object's backing fields, so the setters and
        /// SetValue are bypassed; strings are immutable, so sharing them is enough for a deep copy.
        /// </summary>
        public BankAccount DeepClone() => new BankAccount
        {
            bankCountry = this.bankCountry,
            bankName = this.bankName,
            iban = this.iban,
            number = this.number,
            swift = this.swift,
        };

        public override bool Equals(object obj) => this.Equals(obj as BankAccount);

        /// <summary>
        /// Uses string ==, which is ordinal and case-sensitive: a bankCountry of "DE" and one of
        /// "de" make two accounts unequal.
        /// </summary>
        public bool Equals(BankAccount other)
        {
            if (ReferenceEquals(this, other)) return true;

            return other != null
                && this.bankCountry == other.bankCountry
                && this.bankName == other.bankName
                && this.iban == other.iban
                && this.number == other.number
                && this.swift == other.swift;
        }

        public override int GetHashCode()
        {
            // unchecked lets the repeated multiplications wrap around on overflow instead of
            // throwing when the project is built with overflow checking.
            unchecked
            {
                int hash = (int)2166136261;
                hash = (hash * 16777619) ^ this.bankCountry?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ this.bankName?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ this.iban?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ this.number?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ this.swift?.GetHashCode() ?? 0;
                return hash;
            }
        }

        object IDeepCloneable.DeepClone() => this.DeepClone();

        #endregion

        #region Statics

        public static bool operator ==(BankAccount item1, BankAccount item2)
        {
            if (ReferenceEquals(item1, item2))
                return true;
            if (item1 is null || item2 is null)
                return false;
            return item1.Equals(item2);
        }

        public static bool operator !=(BankAccount item1, BankAccount item2) => !(item1 == item2);

        #endregion
    }
}
