/*
 * Holds a company record as a versionable resource: identity, tax and registration fields, type,
 * default and active flags, a discount rate, and lists of addresses, contacts and bank accounts.
 * Every instance passes "companies" and one shared CompanyValidator to the base constructor.
 * DeepClone copies the scalar fields, deep-clones the three lists and carries the version across
 * with GetVersion and SetVersion.
 */
using System.ComponentModel.DataAnnotations;
using CyroRex.Data;
using CyroRex.Portos.Core.Validators;

namespace CyroRex.Portos.Core.Models
{
    public sealed class Company : VersionableResource, IDeepCloneable<Company>
    {
        private static readonly CompanyValidator validator = new CompanyValidator();

        /// <summary>
        /// A new company starts active, with three empty lists rather than null ones.
        /// </summary>
        public Company() : base("companies", validator)
        {
            IsActive = true;
            Addresses = new CompanyAddresses();
            Contacts = new CompanyContacts();
            BankAccounts = new CompanyBankAccounts();
        }

        [Key]
        public string Id { get; set; }

        public string Name { get; set; }

        public string CRN { get; set; }

        public string VatId { get; set; }

        public string TaxId { get; set; }

        public bool IsTaxPayer { get; set; }

        public string Register { get; set; }

        public uint? DueDays { get; set; }

        public CompanyType Type { get; set; }

        public bool IsDefault { get; set; }

        public bool IsActive { get; set; }

        public DiscountRate DiscountRate { get; set; }

        public CompanyAddresses Addresses { get; set; }

        public CompanyContacts Contacts { get; set; }

        public CompanyBankAccounts BankAccounts { get; set; }

        /// <summary>
        /// The key property Id is returned as the resource identifier.
        /// </summary>
        public override string GetId()
        {
            return Id;
        }

        public Company DeepClone()
        {
            // The null-conditional calls let a list that was set to null stay null in the clone
            // instead of throwing.
            var addresses = Addresses?.DeepClone();
            var bankAccounts = BankAccounts?.DeepClone();
            var contacts = Contacts?.DeepClone();
            var version = GetVersion();
            var result = new Company
            {
                Id = Id,
                Name = Name,
                CRN = CRN,
                VatId = VatId,
                TaxId = TaxId,
                IsTaxPayer = IsTaxPayer,
                Register = Register,
                DueDays = DueDays,
                Type = Type,
                IsActive = IsActive,
                DiscountRate = DiscountRate,
                IsDefault = IsDefault,
                Addresses = addresses,
                BankAccounts = bankAccounts,
                Contacts = contacts,
            };
            // The version is applied after the initializer so the clone carries the same version
            // as this instance.
            result.SetVersion(version);
            return result;
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
