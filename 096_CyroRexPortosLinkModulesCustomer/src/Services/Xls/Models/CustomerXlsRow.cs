/*
 * Maps one spreadsheet row of customer data in both directions. Each property is bound to a named
 * column for reading and writing. BindTo merges a row read from a file onto a CustomerDto and
 * reports whether it changed anything. A missing or blank cell leaves the model's existing value
 * alone, so a sparse sheet can update just a few fields. Create builds a row from a Customer for
 * export and picks a single card to place into the card columns. The private IsActive property
 * links the model's active flag to the BLOKOVANE column in both directions.
 */
using Ganss.Excel;
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.Customers.Models;
using CyroRex.Portos.Link.Shared;
using System;
using System.Linq;

namespace CyroRex.Portos.Link.Modules.Customers.Services.Xls.Models;

internal class CustomerXlsRow : IPartialCustomer
{
    /// <summary>
    /// MappingDirections.Both makes each column both read on import and written on export, so an
    /// exported file can be fed straight back into import.
    /// </summary>
    [Column("KARTA", Ganss.Excel.MappingDirections.Both)]
    public string? CardSerialNumber { get; set; }

    [Column("MENO", Ganss.Excel.MappingDirections.Both)]
    public string? FullName { get; set; }

    [Column("KRSTNE_MENO", Ganss.Excel.MappingDirections.Both)]
    public string? FirstName { get; set; }

    [Column("PRIEZVISKO", Ganss.Excel.MappingDirections.Both)]
    public string? LastName { get; set; }

    [Column("ZLAVA", Ganss.Excel.MappingDirections.Both)]
    public decimal? DiscountRate { get; set; }

    [Column("KREDIT", Ganss.Excel.MappingDirections.Both)]
    public decimal? Credit { get; set; }

    [Column("KREDITNY-BOD", Ganss.Excel.MappingDirections.Both)]
    public decimal? CreditRate { get; set; }

    [Column("TELEFON", Ganss.Excel.MappingDirections.Both)]
    public string? Phone { get; set; }

    [Column("EMAIL", Ganss.Excel.MappingDirections.Both)]
    public string? Email { get; set; }

    [Column("ULICA", Ganss.Excel.MappingDirections.Both)]
    public string? AddressStreet { get; set; }

    [Column("MESTO", Ganss.Excel.MappingDirections.Both)]
    public string? AddressCity { get; set; }

    [Column("PSC", Ganss.Excel.MappingDirections.Both)]
    public string? AddressPostalCode { get; set; }

    [Column("KRAJINA", Ganss.Excel.MappingDirections.Both)]
    public string? AddressCountry { get; set; }

    [Column("ADRESA_POZNAMKA", Ganss.Excel.MappingDirections.Both)]
    public string? AddressNote { get; set; }

    [Column("SPOLOCNOST", Ganss.Excel.MappingDirections.Both)]
    public bool? IsCompany { get; set; }

    [Column("NAZOV_SPOLOCNOSTI", Ganss.Excel.MappingDirections.Both)]
    public string? CompanyName { get; set; }

    [Column("ICO", Ganss.Excel.MappingDirections.Both)]
    public string? CompanyCrn { get; set; }

    [Column("ICDPH", Ganss.Excel.MappingDirections.Both)]
    public string? CompanyVatId { get; set; }

    [Column("DIC", Ganss.Excel.MappingDirections.Both)]
    public string? CompanyTaxId { get; set; }

    [Column("BLOKOVANE", Ganss.Excel.MappingDirections.Both)]
    public bool? IsBlocked { get; set; }

    [Column("POZNAMKA", Ganss.Excel.MappingDirections.Both)]
    public string? Note { get; set; }

    [Column("NARODENINY", Ganss.Excel.MappingDirections.Both)]
    public DateTime? BirthDate { get; set; }

    [Column("POHLAVIE", Ganss.Excel.MappingDirections.Both)]
    public string? Gender { get; set; }

    [Column("META", Ganss.Excel.MappingDirections.Both)]
    public string? Meta { get; set; }

    [Column("KARTA_AKTIVNA", Ganss.Excel.MappingDirections.Both)]
    public bool? CardIsActive { get; set; }

    [Column("KARTA_DATUM_AKTIVACIE", Ganss.Excel.MappingDirections.Both)]
    public DateTime? CardActivationDateTime { get; set; }

    [Column("KARTA_DATUM_EXSPIRACIE", Ganss.Excel.MappingDirections.Both)]
    public DateTime? CardExpirationDateTime { get; set; }

    [Column("KARTA_POZNAMKA", Ganss.Excel.MappingDirections.Both)]
    public string? CardNote { get; set; }

    [Column("KARTA_EXTERNE_ID", Ganss.Excel.MappingDirections.Both)]
    public string? CardExternalId { get; set; }

    [Column("KARTA_VYDAVATEL", Ganss.Excel.MappingDirections.Both)]
    public string? CardProcessorName { get; set; }

    [Column("KARTA_META", Ganss.Excel.MappingDirections.Both)]
    public string? CardMeta { get; set; }

    /// <summary>
    /// Inverts IsBlocked, with null staying null. A BLOKOVANE cell of true reads as false, and an
    /// active customer on export writes false to BLOKOVANE.
    /// </summary>
    private bool? IsActive
    {
        get => !IsBlocked;
        set => IsBlocked = !value;
    }

    #region IPartialCustomer Members

    /// <summary>
    /// A row read from a file carries no id, so it always returns null.
    /// </summary>
    public object? GetId()
    {
        return default;
    }

    #endregion  // IPartialCustomer Members

    #region IPartial<CustomerDto> Members

    /// <summary>
    /// Every field follows the same rule: it is written only when the cell has a value that differs
    /// from the model, and each write sets the result to true. With a null model it throws
    /// ArgumentNullException.
    /// </summary>
    public bool BindTo(CustomerDto model)
    {
        if (model is null)
        { throw new ArgumentNullException(nameof(model)); }

        var result = false;

        // Card columns are used only when a serial number is present; without one, every other
        // card column is ignored.
        if (!String.IsNullOrWhiteSpace(CardSerialNumber))
        {
            // Cards are matched by exact, case-sensitive serial number; a serial number that
            // matches no card creates a new one.
            var card = model.Cards.FirstOrDefault(i => i.SerialNumber == CardSerialNumber);
            if (card is null)
            {
                // A new card starts with the defaults set here. The card columns below are then
                // applied on top, so a KARTA_VYDAVATEL cell replaces the "P" processor in the same
                // pass.
                card = new CustomerPhysicalCardDto()
                {
                    SerialNumber = CardSerialNumber,
                    Processor = "P",
                    IsActive = true,
                    ActivationTime = DateTime.Now,
                    Status = CustomerCardState.Valid,
                    StatusTime = DateTime.Now,
                    Meta = new(),
                };
                model.Cards.Add(card);
                result = true;
            }

            if (CardIsActive.HasValue && card.IsActive != CardIsActive.Value)
            {
                card.IsActive = CardIsActive.Value;
                result = true;
            }

            if (CardActivationDateTime.HasValue)
            {
                // The cell is treated as local time, and the stored value is compared after
                // ToLocalTime. With a stored 10:00 UTC and a local zone of UTC+1, a cell of 11:00
                // compares equal and changes nothing.
                var activationTime = DateTime.SpecifyKind(CardActivationDateTime.Value, DateTimeKind.Local);
                if (activationTime != card.ActivationTime.ToLocalTime())
                {
                    card.ActivationTime = activationTime;
                    result = true;
                }
            }

            // Unlike activation time, the expiration cell is compared and stored as read, with no
            // kind adjustment.
            if (CardExpirationDateTime.HasValue && card.ExpirationTime != CardExpirationDateTime.Value)
            {
                card.ExpirationTime = CardExpirationDateTime.Value;
                result = true;
            }

            // Card text columns skip cells that are only whitespace, while the customer text
            // fields below skip only empty cells and will copy a whitespace-only cell.
            if (!String.IsNullOrWhiteSpace(CardNote) && card.Note != CardNote)
            {
                card.Note = CardNote;
                result = true;
            }

            if (!String.IsNullOrWhiteSpace(CardExternalId) && card.ExternalId != CardExternalId)
            {
                card.ExternalId = CardExternalId;
                result = true;
            }

            if (!String.IsNullOrWhiteSpace(CardProcessorName) && card.Processor != CardProcessorName)
            {
                card.Processor = CardProcessorName;
                result = true;
            }

            // Card meta is replaced only when the cell parses and differs from the current meta;
            // text that fails to parse is ignored.
            if (MetaStringConverter.TryGetMeta(CardMeta, null, out var cardMeta))
            {
                if (card.Meta is null || !card.Meta.Equals(cardMeta))
                {
                    card.Meta = cardMeta;
                    result = true;
                }
            }
        }

        // An empty cell never clears a value, so this import cannot blank out a name, email, phone
        // or note.
        if (!String.IsNullOrEmpty(FullName) && model.FullName != FullName)
        {
            model.FullName = FullName;
            result = true;
        }

        if (!String.IsNullOrEmpty(FirstName) && model.FirstName != FirstName)
        {
            model.FirstName = FirstName;
            result = true;
        }

        if (!String.IsNullOrEmpty(LastName) && model.LastName != LastName)
        {
            model.LastName = LastName;
            result = true;
        }

        if (DiscountRate.HasValue && model.DiscountRate != DiscountRate.Value)
        {
            model.DiscountRate = DiscountRate.Value;
            result = true;
        }

        if (CreditRate.HasValue && model.CreditRate != CreditRate.Value)
        {
            model.CreditRate = CreditRate.Value;
            result = true;
        }

        // The amount is written into the model's existing Credit object rather than replacing that
        // object.
        if (Credit.HasValue && model.Credit.Amount != Credit.Value)
        {
            model.Credit.Amount = Credit.Value;
            result = true;
        }

        // IsActive comes from the BLOKOVANE cell, inverted, so a blank cell leaves the active flag
        // untouched.
        if (IsActive.HasValue && IsActive.Value != model.IsActive)
        {
            model.IsActive = IsActive.Value;
            result = true;
        }

        if (!String.IsNullOrEmpty(Email) && model.Email != Email)
        {
            model.Email = Email;
            result = true;
        }

        if (!String.IsNullOrEmpty(Phone) && model.Phone != Phone)
        {
            model.Phone = Phone;
            result = true;
        }

        if (BirthDate.HasValue)
        {
            // Handled like the card activation time: the cell is marked local and compared against
            // the stored date converted to local time.
            var birthDate = DateTime.SpecifyKind(BirthDate.Value, DateTimeKind.Local);
            if (birthDate != model.BirthDate?.ToLocalTime())
            {
                model.BirthDate = birthDate;
                result = true;
            }
        }

        // Parsing ignores case, so "male" and "Male" give the same value; text that does not parse
        // is skipped without error.
        if (!String.IsNullOrWhiteSpace(Gender) && Enum.TryParse<Portos.Core.Models.Gender>(Gender, true, out var gender))
        {
            if (model.Gender != gender)
            {
                model.Gender = gender;
                result = true;
            }
        }

        if (!String.IsNullOrEmpty(Note) && model.Note != Note)
        {
            model.Note = Note;
            result = true;
        }

        // Customer meta follows the same rule as card meta: it is replaced only when the text
        // parses and differs.
        if (MetaStringConverter.TryGetMeta(Meta, null, out var metaContent))
        {
            if (model.Meta is null || !model.Meta.Equals(metaContent))
            {
                model.Meta = metaContent;
                result = true;
            }
        }

        if (IsCompany.HasValue && model.IsCompany != IsCompany.Value)
        {
            model.IsCompany = IsCompany.Value;
            result = true;
        }

        // The flag is written to the model above; IsCompany alone creates an empty company record,
        // which is no change by itself, so re-importing an exported row updates nothing. Name, CRN,
        // VAT and tax ids are copied here.
        if (IsCompany.HasValue
            || !String.IsNullOrWhiteSpace(CompanyName)
            || !String.IsNullOrWhiteSpace(CompanyCrn)
            || !String.IsNullOrWhiteSpace(CompanyTaxId)
            || !String.IsNullOrWhiteSpace(CompanyVatId))
        {
            // The company record is created only when this block is entered, and is reused if it
            // already exists.
            var modelCompany = model.Company ??= new();
            if (!String.IsNullOrEmpty(CompanyName) && modelCompany.Name != CompanyName)
            {
                modelCompany.Name = CompanyName;
                result = true;
            }

            if (!String.IsNullOrEmpty(CompanyCrn) && modelCompany.CRN != CompanyCrn)
            {
                modelCompany.CRN = CompanyCrn;
                result = true;
            }

            if (!String.IsNullOrEmpty(CompanyVatId) && modelCompany.VatId != CompanyVatId)
            {
                modelCompany.VatId = CompanyVatId;
                result = true;
            }

            if (!String.IsNullOrEmpty(CompanyTaxId) && modelCompany.TaxId != CompanyTaxId)
            {
                modelCompany.TaxId = CompanyTaxId;
                result = true;
            }
        }

        // An address record is created only when at least one address cell holds more than
        // whitespace. A row with no address data therefore never adds an empty address.
        if (!String.IsNullOrWhiteSpace(AddressStreet)
            || !String.IsNullOrWhiteSpace(AddressCity)
            || !String.IsNullOrWhiteSpace(AddressPostalCode)
            || !String.IsNullOrWhiteSpace(AddressCountry)
            || !String.IsNullOrWhiteSpace(AddressNote))
        {
            var modelAdrress = model.Address ??= new();
            if (!String.IsNullOrEmpty(AddressStreet) && modelAdrress.Street != AddressStreet)
            {
                modelAdrress.Street = AddressStreet;
                result = true;
            }

            if (!String.IsNullOrEmpty(AddressCity) && modelAdrress.City != AddressCity)
            {
                modelAdrress.City = AddressCity;
                result = true;
            }

            if (!String.IsNullOrEmpty(AddressPostalCode) && modelAdrress.PostalCode != AddressPostalCode)
            {
                modelAdrress.PostalCode = AddressPostalCode;
                result = true;
            }

            if (!String.IsNullOrEmpty(AddressCountry) && modelAdrress.Country != AddressCountry)
            {
                modelAdrress.Country = AddressCountry;
                result = true;
            }

            if (!String.IsNullOrEmpty(AddressNote) && modelAdrress.Note != AddressNote)
            {
                modelAdrress.Note = AddressNote;
                result = true;
            }
        }

        // The result is true if any field, card, company or address value was added or changed.
        return result;
    }

    #endregion  // IPartial<CustomerDto> Members

    /// <summary>
    /// Builds an export row from a customer. With a null customer it throws ArgumentNullException.
    /// </summary>
    internal static CustomerXlsRow Create(Customer customer)
    {
        if (customer is null) { throw new ArgumentNullException(nameof(customer)); }

        // Only one card fits into a row. The preferred card is an active card with processor "P",
        // then any "P" card, then the first card. With no cards at all, every card column is null.
        var card = customer.Cards.FirstOrDefault(
            i => i.Processor == "P" && i.IsActive)
            ?? customer.Cards.FirstOrDefault(i => i.Processor == "P")
            ?? customer.Cards.FirstOrDefault();
        // Gender is written as the enum name, which BindTo parses back. IsActive is assigned
        // through the private property, so it lands in the BLOKOVANE column inverted. Card and
        // customer meta are written with MetaStringConverter.ToString, the same converter BindTo
        // parses them with.
        return new CustomerXlsRow()
        {
            AddressCity = customer.Address?.City,
            AddressCountry = customer.Address?.Country,
            AddressNote = customer.Address?.Note,
            AddressPostalCode = customer.Address?.PostalCode,
            AddressStreet = customer.Address?.Street,
            BirthDate = customer.BirthDate,
            CardActivationDateTime = card?.ActivationTime,
            CardExpirationDateTime = card?.ExpirationTime,
            CardExternalId = card?.ExternalId,
            CardIsActive = card?.IsActive,
            CardMeta = card?.Meta != null ? MetaStringConverter.ToString(card.Meta) : null,
            CardNote = card?.Note,
            CardProcessorName = card?.Processor,
            CardSerialNumber = card?.SerialNumber,
            CompanyCrn = customer.Company?.CRN,
            CompanyName = customer.Company?.Name,
            CompanyTaxId = customer.Company?.TaxId,
            CompanyVatId = customer.Company?.VatId,
            Credit = customer.Credit.Amount,
            CreditRate = customer.CreditRate,
            DiscountRate = (decimal)customer.DiscountRate,
            Email = customer.Email,
            FirstName = customer.FirstName,
            FullName = customer.FullName,
            Gender = customer.Gender?.ToString(),
            IsActive = customer.IsActive,
            IsCompany = customer.IsCompany,
            LastName = customer.LastName,
            Meta = MetaStringConverter.ToString(customer.Meta),
            Note = customer.Note,
            Phone = customer.Phone,
        };
    }
}
