/*
 * Models a company record keyed by Id, with tax and registration details, payment terms, a
 * discount rate and child collections of addresses, contacts and bank accounts. It is a
 * versionable model validated by a shared CompanyValidator, and every setter goes through
 * SetValue. DeepClone copies the scalar fields, clones the three collections, and then restores
 * the version so the copy matches the source.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CyroRex.Data;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Validators;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class Company : VersionableModel<string>,
        IDeepCloneable<Company>
    {
        #region Fields

        static readonly CompanyValidator validator = new CompanyValidator();

        private string id;
        private bool isActive;
        private string name;
        private string crn;
        private string vatId;
        private string taxId;
        private bool isTaxPayer;
        private string register;
        private uint? dueDays;
        private CompanyType type;
        private bool isDefault;
        private decimal discountRate;

        private CompanyAddresses addresses;
        private CompanyContacts contacts;
        private CompanyBankAccounts bankAccounts;

        #endregion

        /// <summary>
        /// A new company starts active and with three empty collections, so Addresses, Contacts and
        /// BankAccounts are not null unless a caller sets them to null.
        /// </summary>
        public Company() : base(validator)
        {
            this.isActive = true;
            this.addresses = new CompanyAddresses();
            this.contacts = new CompanyContacts();
            this.bankAccounts = new CompanyBankAccounts();
        }

        #region Properties

        /// <summary>
        /// [Key] marks Id as the identity for data annotations, and GetId returns the same value to
        /// the versionable base.
        /// </summary>
        [Key]
        public string Id { get => this.id; set => SetValue(ref this.id, value); }
        public string Name { get => this.name; set => SetValue(ref this.name, value); }
        public string CRN { get => this.crn; set => SetValue(ref this.crn, value); }
        public string VatId { get => this.vatId; set => SetValue(ref this.vatId, value); }
        public string TaxId { get => this.taxId; set => SetValue(ref this.taxId, value); }
        public bool IsTaxPayer { get => this.isTaxPayer; set => SetValue(ref this.isTaxPayer, value); }
        public string Register { get => this.register; set => SetValue(ref this.register, value); }
        public uint? DueDays { get => this.dueDays; set => SetValue(ref this.dueDays, value); }
        public CompanyType Type { get => this.type; set => SetValue(ref this.type, value); }
        public bool IsDefault { get => this.isDefault; set => SetValue(ref this.isDefault, value); }
        public bool IsActive { get => this.isActive; set => SetValue(ref this.isActive, value); }
        public decimal DiscountRate { get => this.discountRate; set => SetValue(ref this.discountRate, value); }

        public CompanyAddresses Addresses { get => this.addresses; set => SetValue(ref this.addresses, value); }
        public CompanyContacts Contacts { get => this.contacts; set => SetValue(ref this.contacts, value); }
        public CompanyBankAccounts BankAccounts { get => this.bankAccounts; set => SetValue(ref this.bankAccounts, value); }

        #endregion

        #region Methods

        public override string GetId() => this.Id;

        /// <summary>
        /// The ?. calls keep a null collection null in the copy, because the object initializer
        /// replaces the empty lists the constructor made. Fields are assigned directly, bypassing
        /// SetValue, and any new field must be added here to be copied.
        /// </summary>
        public Company DeepClone()
        {
            var addresses = this.Addresses?.DeepClone();
            var bankAccounts = this.BankAccounts?.DeepClone();
            var contacts = this.Contacts?.DeepClone();
            var version = this.GetVersion();

            var result = new Company
            {
                id = this.id,
                name = this.name,
                crn = this.crn,
                vatId = this.vatId,
                taxId = this.taxId,
                isTaxPayer = this.isTaxPayer,
                register = this.register,
                dueDays = this.dueDays,
                type = this.type,
                isActive = this.isActive,
                discountRate = this.discountRate,
                isDefault = this.isDefault,

                addresses = addresses,
                bankAccounts = bankAccounts,
                contacts = contacts,
            };

            // The version is read before construction and applied afterwards, so the clone carries
            // the source's version instead of whatever a freshly created Company starts with.
            result.SetVersion(version);

            return result;
        }

        object IDeepCloneable.DeepClone() => this.DeepClone();

        #endregion
    }
}
