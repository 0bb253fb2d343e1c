/*
 * Maps a company contact between the CompanyContact model and a transfer object. A contact holds
 * four channels (fax, phone, mobile, email), an IsDefault flag, a name, a surname and a note.
 * ToModel assigns these eight properties between BeginInit and EndInit, and Create copies them
 * back from a model. CompanyDto.Create runs each contact of a company through Create.
 */
using System;

using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class CompanyContactDto
    {
        public string Fax { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// The flag is copied unchanged in both directions. This mapper does not limit a company to
        /// a single default contact.
        /// </summary>
        public bool IsDefault { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string Note { get; set; }

        public CompanyContact ToModel()
        {
            var companyContact = new CompanyContact();
            companyContact.BeginInit();

            companyContact.Fax = this.Fax;
            companyContact.Phone = this.Phone;
            companyContact.Mobile = this.Mobile;
            companyContact.Email = this.Email;
            companyContact.IsDefault = this.IsDefault;
            companyContact.Name = this.Name;
            companyContact.Surname = this.Surname;
            companyContact.Note = this.Note;

            companyContact.EndInit();

            return companyContact;
        }

        public static CompanyContactDto Create(CompanyContact contact)
        {
            if (contact == null)
                throw new ArgumentNullException(nameof(contact));

            return new CompanyContactDto()
            {
                Fax = contact.Fax,
                Phone = contact.Phone,
                Mobile = contact.Mobile,
                Email = contact.Email,
                IsDefault = contact.IsDefault,
                Name = contact.Name,
                Surname = contact.Surname,
                Note = contact.Note
            };
        }
    }
}
