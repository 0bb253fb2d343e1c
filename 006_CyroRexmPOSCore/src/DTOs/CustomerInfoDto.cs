/*
 * Converts a customer's identifying and contact details between CustomerInfo and a flat DTO with
 * nested address and contact DTOs. Unlike the full customer DTO it has no key attribute and
 * carries no version, so ToModel only brackets the assignments with BeginInit and EndInit.
 */
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;
using System;

namespace CyroRex.mPOS.Core.DTOs
{
    public class CustomerInfoDto
    {
        public string Name { get; set; }
        public string CardId { get; set; }
        public string CRN { get; set; }
        public string VatId { get; set; }
        public string TaxId { get; set; }
        public AddressDto Address { get; set; }
        public ContactDto Contact { get; set; }

        public CustomerInfo ToModel()
        {
            // A null nested DTO yields a null Address or Contact on the model.
            var address = Address?.ToModel();
            var contact = Contact?.ToModel();

            var model = new CustomerInfo();
            
            model.BeginInit();

            model.CardId = CardId;
            model.Name = Name;
            model.CRN = CRN;
            model.VatId = VatId;
            model.TaxId = TaxId;
            model.Address = address;
            model.Contact = contact;

            model.EndInit();

            return model;
        }

        public static CustomerInfoDto Create(CustomerInfo info)
        {
            // A null source throws; Address and Contact are converted only through IfNotNull with
            // each nested Create.
            if (info == null) throw new ArgumentNullException(nameof(info));
            
            var address = info.Address.IfNotNull(AddressDto.Create);
            var contact = info.Contact.IfNotNull(ContactDto.Create);

            return new CustomerInfoDto
            {
                Name = info.Name,
                CardId = info.CardId,
                CRN = info.CRN,
                VatId = info.VatId,
                TaxId = info.TaxId,
                Address = address,
                Contact = contact,
            };
        }
    }
}
