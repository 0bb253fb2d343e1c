/*
 * Converts a contact's fax, phone, mobile and email between the Contact model and a DTO. Create is
 * strict about null, while CreateNullable tolerates it.
 */
using System;

using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.DTOs
{
    public class ContactDto
    {
        public Contact ToModel()
        {
            return new Contact
            {
                Fax = Fax,
                Phone = Phone,
                Mobile = Mobile,
                Email = Email
            };
        }

        /// <summary>
        /// Use this for optional contacts: null maps to null, and any other value goes through
        /// Create.
        /// </summary>
        public static ContactDto CreateNullable(Contact contact) => contact is not null ? Create(contact) : null;

        public static ContactDto Create(Contact contact)
        {
            // Create itself refuses null, so callers holding an optional contact should use
            // CreateNullable instead.
            if (contact is null)
            {
                throw new ArgumentNullException(nameof(contact));
            }

            return new ContactDto()
            {
                Fax = contact.Fax,
                Phone = contact.Phone,
                Mobile = contact.Mobile,
                Email = contact.Email
            };
        }

        public string Fax { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
    }
}
