/*
 * Copies a contact's fax, phone, mobile and email between the Contact model and a transfer object.
 * ToModel assigns them between BeginInit and EndInit, and Create reads them from a model and
 * throws on null.
 */
using System;

using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class ContactDto
    {
        public string Fax { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }

        public Contact ToModel()
        {
            var contact = new Contact();
            contact.BeginInit();

            contact.Fax = this.Fax;
            contact.Phone = this.Phone;
            contact.Mobile = this.Mobile;
            contact.Email = this.Email;

            contact.EndInit();

            return contact;
        }

        public static ContactDto Create(Contact contact)
        {
            // Create throws here instead of returning an object with every channel empty.
            if (contact == null)
                throw new ArgumentNullException(nameof(contact));

            return new ContactDto()
            {
                Fax = contact.Fax,
                Phone = contact.Phone,
                Mobile = contact.Mobile,
                Email = contact.Email
            };
        }
    }
}
