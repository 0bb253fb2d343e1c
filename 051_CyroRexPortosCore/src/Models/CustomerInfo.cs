using System;
using System.ComponentModel.DataAnnotations;
using JetBrains.Annotations;
using CyroRex.Configuration;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Snapshot of customer data. Copies deep-clone the addresses and company and clone the meta,
    /// so edits do not flow back to the source. Equality compares every member by value.
    /// </summary>
    public sealed class CustomerInfo : DomainObject, IDeepCloneable<CustomerInfo>, IDeepCloneable
    {
        /// <summary>Initializes a new instance of the <see cref="CustomerInfo" /> class.</summary>
        public CustomerInfo() { }

        /// <summary>
        /// Copy constructor. Scalar members are assigned as they are, and reference members are
        /// cloned as shown.
        /// </summary>
        public CustomerInfo(CustomerInfo customer)
        {
            if (customer is null)
            {
                throw new ArgumentNullException(nameof(customer));
            }

            Id = customer.Id;
            ExternalId = customer.ExternalId;
            FirstName = customer.FirstName;
            LastName = customer.LastName;
            FullName = customer.FullName;
            Gender = customer.Gender;
            BirthDate = customer.BirthDate;
            Address = customer.Address?.DeepClone();
            DeliveryAddress = customer.DeliveryAddress?.DeepClone();
            IsCompany = customer.IsCompany;
            Company = customer.Company?.DeepClone();
            Phone = customer.Phone;
            Email = customer.Email;
            CreditRate = customer.CreditRate;
            Meta = customer.Meta?.Clone();
            CardSerialNumber = customer.CardSerialNumber;
        }

        /// <summary>
        /// Copies every member from the customer except the card serial number, which is taken from
        /// the argument.
        /// </summary>
        public CustomerInfo(Customer customer, string cardSerialNumber)
        {
            if (customer is null)
            {
                throw new ArgumentNullException(nameof(customer));
            }

            Id = customer.Id;
            ExternalId = customer.ExternalId;
            FirstName = customer.FirstName;
            LastName = customer.LastName;
            FullName = customer.FullName;
            Gender = customer.Gender;
            BirthDate = customer.BirthDate;
            Address = customer.Address?.DeepClone();
            DeliveryAddress = customer.DeliveryAddress?.DeepClone();
            IsCompany = customer.IsCompany;
            Company = customer.Company?.DeepClone();
            Phone = customer.Phone;
            Email = customer.Email;
            CreditRate = customer.CreditRate;
            Meta = customer.Meta?.Clone();
            CardSerialNumber = cardSerialNumber;
        }

        /// <summary>Gets or sets customer ID.</summary>
        /// <remarks
        ///     ><see langword="null" /> value means anonymous customer.</remarks>
        /// <value>The id.</value>
        public string Id { get; set; }

        /// <summary>Gets or sets customer external ID.</summary>
        /// <value>Customer external ID.</value>
        public string ExternalId { get; set; }

        /// <summary>
        ///     Gets or sets customer associated card serial number, if any.
        /// </summary>
        /// <value>Customer associated card serial number.</value>
        public string CardSerialNumber { get; set; }

        /// <summary>Gets or sets first name.</summary>
        /// <value>The first name.</value>
        public string FirstName { get; set; }

        /// <summary>Gets or sets last name.</summary>
        /// <value>The last name.</value>
        public string LastName { get; set; }

        /// <summary>Gets or sets full name.</summary>
        /// <value>The full name.</value>
        public string FullName { get; set; }

        /// <summary>
        /// Builds the name from FirstName and LastName when FullName is blank. For example,
        /// FirstName "A" with LastName null gives "A " with its trailing space. With both names
        /// null, the result is " ", which becomes null.
        /// </summary>
        public string GetOrCreateFullName()
        {
            var result = FullName;

            if (string.IsNullOrWhiteSpace(result))
            {
                result = FirstName + ' ' + LastName;
            }

            // Only a whitespace-only result becomes null. Any other result is returned untrimmed.
            result = !string.IsNullOrEmpty(result?.Trim()) ? result : null;

            return result;
        }

        /// <summary>
        ///     Gets customer display name.
        /// </summary>
        /// <value>The customer display name.</value>
        public string DisplayName
        {
            get
            {
                var result = GetOrCreateFullName();

                // The company name is used only when there is no personal name and IsCompany is
                // set.
                if (string.IsNullOrEmpty(result) && IsCompany)
                {
                    result = Company?.Name;
                }

                // Trimming here removes the space left by a missing first or last name.
                result = result?.Trim();

                return string.IsNullOrEmpty(result) ? null : result;
            }
        }

        /// <summary>Gets or sets gender.</summary>
        /// <value>The gender.</value>
        public Gender? Gender { get; set; }

        /// <summary>Gets or sets birth date.</summary>
        /// <value>The birth date.</value>
        public DateTime? BirthDate { get; set; }

        /// <summary>Gets or sets customer address.</summary>
        /// <value>The address.</value>
        public CustomerAddress Address { get; set; }

        /// <summary>Gets or sets alternative delivery address.</summary>
        /// <value>The alternative delivery address.</value>
        public CustomerAddress DeliveryAddress { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether customer represents a company.
        /// </summary>
        /// <value><see langword="true" /> if customer is a company; otherwise, <see langword="false" />.</value>
        public bool IsCompany { get; set; }

        /// <summary>Gets or sets company/billing information.</summary>
        /// <value>Company/billing information.</value>
        public CustomerCompany Company { get; set; }

        /// <summary>Gets or sets primary phone number.</summary>
        /// <value>The primary phone number.</value>
        public string Phone { get; set; }

        /// <summary>Gets or sets e-mail.</summary>
        /// <value>The e-mail.</value>
        public string Email { get; set; }

        /// <summary>Gets or sets customer specific credit rate.</summary>
        /// <value>The customer specific credit rate.</value>
        public decimal? CreditRate { get; set; }

        /// <summary>Gets or sets customer meta.</summary>
        /// <value>The customer meta.</value>
        public Meta Meta { get; set; }

        /// <summary>Gets a value indicating whether this is anonymous customer.</summary>
        /// <value><see langword="true" /> if this is anonymous customer; otherwise, <see langword="false" />.</value>
        public bool IsAnonymous => string.IsNullOrEmpty(Id);

        /// <summary>
        ///     Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        ///     A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // Must match Equals member for member, with the same string comparer. The hash changes
            // whenever a property is set, so do not change an instance while it sits in a
            // hash-based collection.
            var hashCode = new HashCode();
            hashCode.Add(Id, StringComparer.Ordinal);
            hashCode.Add(ExternalId, StringComparer.Ordinal);
            hashCode.Add(FirstName, StringComparer.Ordinal);
            hashCode.Add(LastName, StringComparer.Ordinal);
            hashCode.Add(FullName, StringComparer.Ordinal);
            hashCode.Add(Gender);
            hashCode.Add(BirthDate);
            hashCode.Add(Address);
            hashCode.Add(DeliveryAddress);
            hashCode.Add(IsCompany);
            hashCode.Add(Company);
            hashCode.Add(Phone, StringComparer.Ordinal);
            hashCode.Add(Email, StringComparer.Ordinal);
            hashCode.Add(CreditRate);
            hashCode.Add(Meta);
            hashCode.Add(CardSerialNumber, StringComparer.Ordinal);

            return hashCode.ToHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CustomerInfo);
        }

        public bool Equals(CustomerInfo other)
        {
            return Equals(this, other);
        }

        public static bool Equals(CustomerInfo left, CustomerInfo right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }

            if (left is null || right is null)
            {
                return false;
            }

            // BirthDate is compared with ==, which compares ticks and ignores DateTimeKind. The
            // nested address, company and meta values use their own equality.
            return StringComparer.Ordinal.Equals(left.Id, right.Id) &&
                   StringComparer.Ordinal.Equals(left.ExternalId, right.ExternalId) &&
                   StringComparer.Ordinal.Equals(left.FirstName, right.FirstName) &&
                   StringComparer.Ordinal.Equals(left.LastName, right.LastName) &&
                   StringComparer.Ordinal.Equals(left.FullName, right.FullName) &&
                   left.Gender == right.Gender &&
                   left.BirthDate == right.BirthDate &&
                   CustomerAddress.Equals(left.Address, right.Address) &&
                   CustomerAddress.Equals(left.DeliveryAddress, right.DeliveryAddress) &&
                   left.IsCompany == right.IsCompany &&
                   CustomerCompany.Equals(left.Company, right.Company) &&
                   StringComparer.Ordinal.Equals(left.Phone, right.Phone) &&
                   StringComparer.Ordinal.Equals(left.Email, right.Email) &&
                   left.CreditRate == right.CreditRate &&
                   Equals(left.Meta, right.Meta) &&
                   StringComparer.Ordinal.Equals(left.CardSerialNumber, right.CardSerialNumber);
        }

        /// <summary>
        ///     Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        ///     A new object that is a copy of this instance.
        /// </returns>
        public CustomerInfo DeepClone()
        {
            return new CustomerInfo(this);
        }

        /// <summary>
        ///     Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        ///     A new object that is a copy of this instance.
        /// </returns>
        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
