/*
 * Carries a company contact person between the CompanyContact model and its DTO form. ToModel and
 * Create copy the same eight fields: name, surname, note, the IsDefault flag, and fax, phone,
 * mobile and email.
 */
using System;

using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class CompanyContactDto
    {
        /// <summary>
        /// Builds a new model on every call, so later edits to this DTO do not reach a model
        /// already returned.
        /// </summary>
        public CompanyContact ToModel()
        {
            return new CompanyContact()
            {
                Fax = Fax,
                Phone = Phone,
                Mobile = Mobile,
                Email = Email,
                IsDefault = IsDefault,
                Name = Name,
                Surname = Surname,
                Note = Note
            };
        }

        /// <summary>
        /// Copies a model into a new DTO and is the reverse of ToModel.
        /// </summary>
        public static CompanyContactDto Create(CompanyContact contact)
        {
            // Rejecting null here gives callers an ArgumentNullException that names the contact
            // parameter.
            if (contact == null)
            {
                throw new ArgumentNullException(nameof(contact));
            }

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

        public string Fax { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public bool IsDefault { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string Note { get; set; }
    }
}
