namespace CyroRex.Portos.Core.Models;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

using CyroRex.Collections.Extensions;
using CyroRex.Configuration;
using CyroRex.Data;
using CyroRex.Portos.Core.Exceptions;
using CyroRex.Portos.Core.Validators;

/// <summary>
/// Represents the customer.
/// </summary>
/// <seealso cref="VersionableResource" />
/// <seealso cref="IEquatable{T}" />
/// <seealso cref="IDeepCloneable{T}" />
public sealed class Customer : VersionableResource, IEquatable<Customer>, IDeepCloneable<Customer>
{
  private static readonly CustomerValidator validator = new();

  private readonly CustomerCreditTransactionIdGenerator transactionIdGenerator;
  private readonly CustomerCreditTransactions transactions = new();
  private readonly CustomerCards cards = new();

  private System.Nullable<System.DateTime> birthDate;

  /// <summary>
  /// Initializes a new instance of the <see cref="Customer"/> class.
  /// </summary>
  /// <param name="customer">The customer.</param>
  /// <exception cref="ArgumentNullException"><paramref name="customer"/> is <c>null</c>.</exception>
  /// <exception cref="RequestValidationException">Invalid request.</exception>
  public Customer(CreateCustomer customer) : base("customers", customer)
  {
    if (customer is null) {
      throw new ArgumentNullException(nameof(customer));
    } //if

    // Created before any transaction is added, because transactions without an Id take theirs from
    // this generator.
    transactionIdGenerator = new(transactions);

    Id = customer.Id;
    IsActive = customer.IsActive;
    ExternalId = customer.ExternalId;
    FirstName = customer.FirstName;
    LastName = customer.LastName;
    FullName = customer.FullName;
    Gender = customer.Gender;
    BirthDate = customer.BirthDate;
    Email = customer.Email;
    Phone = customer.Phone;
    IsCompany = customer.IsCompany;
    if (customer.Company is not null) {
      Company = new(customer.Company);
    } //if
    if (customer.Address is not null) {
      Address = new(customer.Address);
    } //if
    if (customer.DeliveryAddress is not null) {
      DeliveryAddress = new(customer.DeliveryAddress);
    } //if
    CreditCurrencyLabel = customer.CreditCurrencyLabel;
    CreditRate = customer.CreditRate;
    DiscountRate = customer.DiscountRate;
    Note = customer.Note;
    // Meta is never left null, so equality, hashing and cloning use it directly.
    Meta = customer.Meta ?? new();
    // A serial number repeated in the request throws InvalidOperationException.
    foreach (CustomerCard card in customer.Cards) {
      AddCard(card);
    } // foreach

    // Transactions are added in sequence-number order so a missing ending balance follows from the
    // previous one: starting at 0, amounts 10 then -3 end at 10 and 7. A repeat of a held
    // transaction is matched instead of added, and a conflicting one throws DuplicateKeyException.
    foreach (var transaction in customer.CreditTransactions.TryOrderBySequenceNumber(out _)) {
      _ = TryAddCreditTransaction(transaction, out var _);
    } // foreach
    // Must come after the transactions. The amount has to equal the newest ending balance, built
    // with the CreditCurrencyLabel set above, or InvalidOperationException is thrown. With no
    // transactions any amount is accepted.
    SetCreditAmount(customer.CreditAmount);
    // Throws ArgumentOutOfRangeException when activation is later than expiration.
    SetStatus(customer.Status, customer.ActivationTime, customer.ExpirationTime);
  }

  /// <summary>
  /// Applies a request to this instance in place, in the same order as the constructor, so the
  /// balance check still runs after the transactions.
  /// </summary>
  public void Update(CreateCustomer customer)
  {
    if (customer is null) {
      throw new ArgumentNullException(nameof(customer));
    } //if
    if (!(HasId() is false || HasId(customer.Id))) {
      // Conceptually the update updates customer with same Id that was created with. So no reassignment cases.
      // If required, remove and create another instead (domain level).
      throw new InvalidOperationException("Customer update is not applicable.");
    } //if

    Id = customer.Id;
    IsActive = customer.IsActive;
    ExternalId = customer.ExternalId;
    FirstName = customer.FirstName;
    LastName = customer.LastName;
    FullName = customer.FullName;
    Gender = customer.Gender;
    BirthDate = customer.BirthDate;
    Email = customer.Email;
    Phone = customer.Phone;
    IsCompany = customer.IsCompany;
    // Company and addresses are replaced only when the request carries them, and a null keeps the
    // current value.
    if (customer.Company is not null) {
      Company = new(customer.Company);
    } //if
    if (customer.Address is not null) {
      Address = new(customer.Address);
    } //if
    if (customer.DeliveryAddress is not null) {
      DeliveryAddress = new(customer.DeliveryAddress);
    } //if
    CreditCurrencyLabel = customer.CreditCurrencyLabel;
    CreditRate = customer.CreditRate;
    DiscountRate = customer.DiscountRate;
    Note = customer.Note;
    Meta = customer.Meta ?? new();
    // Cards are added to the held ones, not replaced, so resending a held serial number throws
    // InvalidOperationException.
    foreach (CustomerCard card in customer.Cards) {
      AddCard(card);
    } // foreach

    // Held transactions resent unchanged are matched, and only their Meta is taken over.
    foreach (var transaction in customer.CreditTransactions.TryOrderBySequenceNumber(out _)) {
      _ = TryAddCreditTransaction(transaction, out var _);
    } // foreach
    SetCreditAmount(customer.CreditAmount);
    SetStatus(customer.Status, customer.ActivationTime, customer.ExpirationTime);
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="Customer"/> class.
  /// </summary>
  /// <param name="customer">The customer.</param>
  /// <exception cref="ArgumentNullException"><paramref name="customer"/> is <c>null</c>.</exception>
  public Customer(Customer customer) : base(customer)
  {
    if (customer is null) {
      throw new ArgumentNullException(nameof(customer));
    } //if

    Id = customer.Id;
    ExternalId = customer.ExternalId;
    IsActive = customer.IsActive;
    FirstName = customer.FirstName;
    LastName = customer.LastName;
    FullName = customer.FullName;
    Gender = customer.Gender;
    BirthDate = customer.BirthDate;
    Email = customer.Email;
    Phone = customer.Phone;
    IsCompany = customer.IsCompany;
    Company = customer.Company?.DeepClone();
    Address = customer.Address?.DeepClone();
    DeliveryAddress = customer.DeliveryAddress?.DeepClone();
    CreditRate = customer.CreditRate;
    DiscountRate = customer.DiscountRate;
    // Copied directly and not through SetCreditAmount, since the cloned transactions carry the
    // same balances.
    CreditAmount = customer.CreditAmount;
    CreditCurrencyLabel = customer.CreditCurrencyLabel;
    transactions = customer.transactions.DeepClone();
    transactionIdGenerator = new(transactions);
    cards = customer.cards.DeepClone();
    Note = customer.Note;
    Meta = customer.Meta.Clone();

    SetStatus(customer.Status, customer.ActivationTime, customer.ExpirationTime);
  }

  /// <summary>
  /// Gets the identifier.
  /// </summary>
  /// <value>
  /// The identifier.
  /// </value>
  [Key]
  public string Id { get; set; } = null!;

  /// <summary>
  /// Gets or sets the external identifier.
  /// </summary>
  /// <value>
  /// The external identifier.
  /// </value>
  public string? ExternalId { get; set; }

  public bool IsActive { get; set; }

  /// <summary>
  /// Gets the status.
  /// </summary>
  public CustomerState Status { get; private set; }

  /// <summary>
  /// Gets the optional activation time point. Customer activation time in UTC.
  /// </summary>
  public System.Nullable<System.DateTime> ActivationTime { get; private set; }

  /// <summary>
  /// Gets the optional expiration time point. Customer expiration time in UTC.
  /// </summary>
  public System.Nullable<System.DateTime> ExpirationTime { get; private set; }

  /// <summary>
  /// Gets or sets the name of the first.
  /// </summary>
  /// <value>
  /// The name of the first.
  /// </value>
  public string? FirstName { get; set; }

  /// <summary>
  /// Gets or sets the name of the last.
  /// </summary>
  /// <value>
  /// The name of the last.
  /// </value>
  public string? LastName { get; set; }

  /// <summary>
  /// Gets or sets the full name.
  /// </summary>
  /// <value>
  /// The full name.
  /// </value>
  public string? FullName { get; set; }

  /// <summary>
  /// Gets or sets the gender.
  /// </summary>
  /// <value>
  /// The gender.
  /// </value>
  public Gender? Gender { get; set; }

  /// <summary>
  /// Gets or sets the birth date.
  /// </summary>
  /// <value>
  /// The birth date.
  /// </value>
  public System.Nullable<System.DateTime> BirthDate
  {
    get { return birthDate; }
    set
    {
      // Only the calendar date of the UTC instant is kept, with time zero and Kind Unspecified, so
      // a local value near midnight may land on the neighbouring day. An Unspecified input is
      // taken as local time.
      if (value.HasValue == true) {
        var birthDateUtc = value.Value.ToUniversalTime();
        value = new DateTime(birthDateUtc.Year, birthDateUtc.Month, birthDateUtc.Day);
      } //if
      birthDate = value;
    }
  }

  /// <summary>
  /// Gets or sets the email address.
  /// </summary>
  /// <value>
  /// The email address.
  /// </value>
  public string? Email { get; set; }

  /// <summary>
  /// Gets or sets the phone.
  /// </summary>
  /// <value>
  /// The phone.
  /// </value>
  public string? Phone { get; set; }

  /// <summary>
  /// Determines whether customer is a company.
  /// </summary>
  /// <value>
  ///   <c>true</c> if [is company]; otherwise, <c>false</c>.
  /// </value>
  public bool IsCompany { get; private set; }

  /// <summary>
  /// Gets or sets the company.
  /// </summary>
  /// <value>
  /// The company.
  /// </value>
  public CustomerCompany? Company { get; private set; }

  /// <summary>
  /// Gets or sets the address.
  /// </summary>
  /// <value>
  /// The address.
  /// </value>
  public CustomerAddress? Address { get; set; }

  /// <summary>
  /// Gets or sets the delivery address.
  /// </summary>
  /// <value>
  /// The delivery address.
  /// </value>
  public CustomerAddress? DeliveryAddress { get; set; }

  public IReadOnlyCustomerCreditTransactions CreditTransactions => transactions.AsReadOnly();

  /// <summary>
  /// Returns a new list on each call, so changes to it do not reach the customer; AddCard and
  /// RemoveCard change the cards.
  /// </summary>
  public IReadOnlyCollection<CustomerCard> Cards => cards.ToList();

  /// <summary>
  /// Gets or sets the credit rate. Exchange rate to <see cref="CreditCurrencyLabel"/>.
  /// </summary>
  /// <value>
  /// The credit rate.
  /// </value>
  public decimal CreditRate { get; set; }

  /// <summary>
  /// Gets or sets the discount rate.
  /// </summary>
  /// <value>
  /// The discount rate.
  /// </value>
  public DiscountRate DiscountRate { get; set; }

  /// <summary>
  /// Gets the balance amount of customer's credit.
  /// </summary>
  /// <value>
  /// The credit amount.
  /// </value>
  public decimal CreditAmount { get; private set; }

  /// <summary>
  /// Gets or sets the currency label assigned to <see cref="CreditAmount"/>.
  /// </summary>
  /// <value>
  /// The currency label of <see cref="CreditAmount"/> .
  /// </value>
  public string? CreditCurrencyLabel { get; private set; }

  /// <summary>
  /// Gets or sets the note.
  /// </summary>
  /// <value>
  /// The note.
  /// </value>
  public string? Note { get; set; }

  /// <summary>
  /// Gets or sets the extra metadata.
  /// </summary>
  /// <value>
  /// The metadata.
  /// </value>
  public Meta Meta { get; private set; } = null!;

  public Price Credit => new(CreditAmount, CreditCurrencyLabel);

  /// <summary>
  /// A company is required when isCompany is true. When it is false, a given company is still
  /// stored.
  /// </summary>
  public void SetCompany(bool isCompany, CustomerCompany? company)
  {
    if (isCompany && company is null) {
      throw new ArgumentNullException(nameof(company));
    } //if
    IsCompany = isCompany;
    Company = company;
  }

  /// <summary>
  /// Sets the status. This method keeps activation and expiration time unchanged.
  /// </summary>
  /// <param name="status">The status.</param>
  public void SetStatus(CustomerState status)
  {
    Status = status;
  }

  /// <summary>
  /// Sets the status.
  /// </summary>
  /// <param name="status">The status.</param>
  /// <param name="activationTime"></param>
  /// <param name="expirationTime"></param>
  public void SetStatus(CustomerState status, DateTime? activationTime, DateTime? expirationTime)
  {
    Status = status;
    // Both times are stored in UTC. Equal activation and expiration are accepted, and only a later
    // activation throws.
    activationTime = activationTime?.ToUniversalTime();
    expirationTime = expirationTime?.ToUniversalTime();
    if (activationTime.HasValue && expirationTime.HasValue && activationTime.Value > expirationTime.Value) {
      throw new ArgumentOutOfRangeException(nameof(expirationTime));
    }
    ActivationTime = activationTime;
    ExpirationTime = expirationTime;
  }

  /// <summary>
  /// A non-blank FullName wins and is returned as is. Otherwise first and last names are joined
  /// with a space. With both missing the result is " ", which trims to empty, so null is returned.
  /// </summary>
  public string? GetOrCreateFullName()
  {
    var name = FullName;
    if (string.IsNullOrWhiteSpace(name)) {
      name = $"{FirstName?.Trim()} {LastName?.Trim()}";
    }
    return string.IsNullOrEmpty(name?.Trim()) ? default : name;
  }

  /// <summary>
  /// Falls back to the company name only for a company. The result is trimmed, and an empty result
  /// becomes null.
  /// </summary>
  public string? DisplayName
  {
    get
    {
      var displayName = GetOrCreateFullName();

      if (string.IsNullOrEmpty(displayName) && IsCompany) {
        displayName = Company?.Name;
      }

      displayName = displayName?.Trim();

      return string.IsNullOrEmpty(displayName) ? default : displayName;
    }
  }

  public bool IsValid() => Status is CustomerState.Valid;

  /// <summary>
  /// This is not a pure query, because RestoreStatus stores the recomputed status and the card
  /// statuses. The result is true only when the customer was Valid and still is at now.
  /// </summary>
  public bool IsValid(DateTime now)
  {
    if (IsValid() is false) {
      return false;
    }

    return (RestoreStatus(now, out var newStatus) is false) || (IsValid());
  }

  public bool IsNotYetValid() => Status is CustomerState.NotYetValid;

  /// <summary>
  /// Like IsValid(now), this stores the recomputed status and is true only when the customer stays
  /// NotYetValid at now.
  /// </summary>
  public bool IsNotYetValid(DateTime now)
  {
    if (IsNotYetValid() is false) {
      return false;
    }

    return (RestoreStatus(now, out var newStatus) is false) || (IsNotYetValid());
  }

  public bool IsExpired() => Status is CustomerState.Expired;

  /// <summary>
  /// Like IsValid(now), this stores the recomputed status and is true only when the customer stays
  /// Expired at now.
  /// </summary>
  public bool IsExpired(DateTime now)
  {
    if (IsExpired() is false) {
      return false;
    }

    return (RestoreStatus(now, out var newStatus) is false) || (IsExpired());
  }

  public CustomerState RestoreStatus(DateTime now)
  {
    return GetCurrentStatus(now, out var _);
  }

  private bool RestoreStatus(DateTime now, out CustomerState newStatus)
  {
    newStatus = GetCurrentStatus(now, out var changed);
    return changed;
  }

  /// <summary>
  /// Recomputes Valid, NotYetValid and Expired from the UTC times; any other state is returned
  /// unchanged and nothing is touched. The activation check wins, activation is inclusive and
  /// expiration is not: with activation 10:00 and expiration 12:00, 09:59 gives NotYetValid, 10:00
  /// gives Valid and 12:00 gives Expired.
  /// </summary>
  private CustomerState GetCurrentStatus(DateTime now, out bool changed, bool persist = true)
  {
    var originalStatus = Status;
    var currentStatus = originalStatus;
    changed = false;
    if (originalStatus is CustomerState.Valid or CustomerState.NotYetValid or CustomerState.Expired) {
      // A value with Kind Unspecified is treated as local time by ToUniversalTime.
      var nowUtc = now.ToUniversalTime();
      var activationTimeUtc = ActivationTime?.ToUniversalTime();
      var expirationTimeUtc = ExpirationTime?.ToUniversalTime();
      if (activationTimeUtc.HasValue && nowUtc < activationTimeUtc.Value) {
        currentStatus = CustomerState.NotYetValid;
      } else if (expirationTimeUtc.HasValue && nowUtc >= expirationTimeUtc.Value) {
        currentStatus = CustomerState.Expired;
      } else {
        currentStatus = CustomerState.Valid;
      } // if

      // Track change.
      changed = currentStatus != originalStatus;

      // With persist true the new status is stored and every card recomputes its own status, even
      // when the customer status itself did not change.
      if (persist == true) {
        if (changed == true) {
          Status = currentStatus;
        } //if
        // Restore inner models statuses.
        foreach (var card in Cards) {
          _ = card.RestoreStatus(now);
        } // foreach
      } //if
    }

    return currentStatus;
  }

  /// <summary>
  /// IsActive short-circuits, so an inactive customer's status is not recomputed.
  /// </summary>
  public bool IsActiveAndValid(DateTime now) => IsActive && IsValid(now);

  private void OnChanged()
  {
    System.Diagnostics.Trace.TraceInformation("Customer with ID '{0}' was changed.", Id);
    foreach (var card in Cards) {
      card.OnCustomerChanged(this);
    } // foreach
  }

  /// <summary>
  /// Creates a new copy of the current object.
  /// </summary>
  /// <returns>A new copy of the current object.</returns>
  public Customer DeepClone() => new(this);

  /// <summary>
  /// The amount, paired with the current currency label, must equal the newest transaction's ending
  /// balance. Without transactions any amount is accepted.
  /// </summary>
  private void SetCreditAmount(decimal amount)
  {
    var lastTransaction = CreditTransactions.Newest;
    var balance = new Price(amount, CreditCurrencyLabel);
    if (lastTransaction != default && balance != lastTransaction.EndingCreditBalanceAmount) {
      throw new InvalidOperationException("Invalid ending credit balance.");
    }
    CreditAmount = amount;
  }

  public CustomerCard? FindCard(string serialNumber)
  {
    return cards.FirstOrDefault(i => i.SerialNumber == serialNumber);
  }

  /// <summary>
  /// Add new card.
  /// </summary>
  public void AddCard(CustomerCard card)
  {
    if (card is null) {
      throw new ArgumentNullException(nameof(card));
    }
    // Serial numbers are unique per customer, compared by ordinal string equality.
    if (cards.FirstOrDefault(i => i.SerialNumber == card.SerialNumber) is not null) {
      throw new InvalidOperationException($"Card with serial number '{card.SerialNumber}' already exists.");
    }
    cards.Add(card);
  }

  /// <summary>
  /// Finds the card of the given type by its serial number.
  /// </summary>
  public TCard? FindActiveCard<TCard>(string serialNumber) where TCard : CustomerCard
  {
    return cards.OfType<TCard>().FirstOrDefault(i => i.SerialNumber == serialNumber);
  }

  public bool RemoveCard(CustomerCard card)
  {
    return cards.Remove(card);
  }

  private void ClearCards()
  {
    cards.ToArray().ForEach(card => _ = RemoveCard(card));
  }

  /// <summary>
  /// Returns true when a new transaction was appended and false when an equal one was matched.
  /// </summary>
  public bool TryAddCreditTransaction(CreateCustomerCreditTransaction createTransaction, out CustomerCreditTransaction transaction)
  {
    return TryAddOrUpdateCreditTransaction(createTransaction, false, out transaction);
  }

  private bool TryAddOrUpdateCreditTransaction(CreateCustomerCreditTransaction createTransaction, bool emitChangeEvent, out CustomerCreditTransaction transaction)
  {
    if (createTransaction is null) {
      throw new ArgumentNullException(nameof(createTransaction));
    }

    var createTransactionFilter = CustomerCreditBalanceTransactionFilter.From(createTransaction);

    // A void filter matches nothing, so such a request is always appended as a new transaction.
    var existingTransactions = createTransactionFilter.IsVoid ? Enumerable.Empty<CustomerCreditTransaction>() : transactions.Where(createTransactionFilter.ByAny);

    if (existingTransactions.Any() == true) {
      // Try to identify potential transaction update.
      if (existingTransactions.Count() > 1) {
        throw new DuplicateKeyException("Transaction with same index already exists.");
      }
      var existingTransaction = existingTransactions.First();

      var existingTransactionRequest = (CreateCustomerCreditTransaction)existingTransaction;

      // Resending the same transaction matches the existing one. Sequence number and meta are
      // never compared, and the Id only when the request carries one. Any other difference under
      // the same key throws DuplicateKeyException.
      var isEqual = new CreateCustomerCreditTransaction.EqualityComparer(CreateCustomerCreditTransaction.EqualityComparer.Options.New(o => {
        // "Manual" headers might be missing in initial request.
        if (createTransaction.Id is null) {
          o.IgnoreId = true;
        } //if
        o.IgnoreSequenceNumber = true;
        // Backend meta cannot be changed via API so ignore in comparison.
        o.IgnoreMeta = true;
      })).Equals(createTransaction, existingTransactionRequest);

      // Only Meta is taken over by an existing transaction, and Update runs only when it differs
      // from the stored one.
      if (isEqual == true) {
        // Just update.
        var updateTransaction = new UpdateCustomerCreditTransaction() {
          Meta = createTransaction.Meta
        };
        var updateTransactionFull = new UpdateCustomerCreditTransaction(existingTransactionRequest);

        if (Equals(updateTransaction, updateTransactionFull) == false) {
          existingTransaction.Update(updateTransaction);
        }
      } else {
        throw new DuplicateKeyException("Transaction with same index already exists.");
      }

      // Returns false with the existing transaction, and CreditAmount is left unchanged.
      transaction = existingTransaction;
      return false;
    }

    // A given ending balance takes precedence. Otherwise the balance continues from the current
    // one, so CreditAmount 50 and Amount -20 give 30.
    var endingCreditBalance = createTransaction.EndingCreditBalanceAmount ?? CreditAmount + createTransaction.Amount;

    var transactionId = createTransaction.Id;
    // A null, empty or blank Id gets the next generated numeric Id.
    if (string.IsNullOrWhiteSpace(transactionId)) {
      transactionId = transactionIdGenerator.Generate();
    }

    transaction = transactions.Add(sequenceNumber => new(
      id: transactionId!,
      externalId: createTransaction.ExternalId,
      sequenceNumber: sequenceNumber,
      amount: createTransaction.Amount,
      type: createTransaction.Type,
      endingCreditAmount: endingCreditBalance,
      creationTime: createTransaction.CreationTime,
      note: createTransaction.Note,
      meta: createTransaction.Meta
      ));

    // Keeps CreditAmount equal to the newest ending balance, which SetCreditAmount and the next
    // derived balance both rely on.
    CreditAmount = endingCreditBalance.Amount;

    if (emitChangeEvent == true) {
      OnChanged();
    } //if

    return true;
  }

  #region Equality members.

  public override bool Equals(object? obj) => Equals(obj as Customer);

  public bool Equals(Customer? other) => Equals(this, other);

  public static bool Equals(Customer? first, Customer? second)
  {
    if (ReferenceEquals(first, second)) {
      return true;
    }

    if (first is null || second is null) {
      return false;
    }

    // Strings compare ordinally and cards compare in order, so customers differing only in card
    // order are not equal.
    return first.Id == second.Id
      && Comparers.ExternalId.Equals(first.ExternalId, second.ExternalId)
      && first.IsActive == second.IsActive
      && first.Status == second.Status
      && first.ActivationTime == second.ActivationTime
      && first.ExpirationTime == second.ExpirationTime
      && StringComparer.Ordinal.Equals(first.FirstName, second.FirstName)
      && StringComparer.Ordinal.Equals(first.LastName, second.LastName)
      && StringComparer.Ordinal.Equals(first.FullName, second.FullName)
      && first.Gender == second.Gender
      && first.BirthDate == second.BirthDate
      && StringComparer.Ordinal.Equals(first.Email, second.Email)
      && StringComparer.Ordinal.Equals(first.Phone, second.Phone)
      && first.IsCompany == second.IsCompany
      && CustomerCompany.Equals(first.Company, second.Company)
      && CustomerAddress.Equals(first.Address, second.Address)
      && CustomerAddress.Equals(first.DeliveryAddress, second.DeliveryAddress)
      && first.CreditRate == second.CreditRate
      && first.DiscountRate == second.DiscountRate
      && first.CreditAmount == second.CreditAmount
      && StringComparer.Ordinal.Equals(first.CreditCurrencyLabel, second.CreditCurrencyLabel)
      && StringComparer.Ordinal.Equals(first.Note, second.Note)
      && Equals(first.Meta, second.Meta)
      && Equals(first.CreditTransactions, second.CreditTransactions)
      && first.Cards.SequenceEqual(second.Cards);
  }

  /// <summary>
  /// Both operators accept null operands, and two nulls are equal.
  /// </summary>
  public static bool operator ==(Customer first, Customer second)
  {
    return Equals(first, second);
  }

  public static bool operator !=(Customer first, Customer second)
  {
    return Equals(first, second) == false;
  }

  /// <summary>
  /// Uses the same fields and comparers as Equals. The fields are mutable, so a customer must not
  /// change while it is a key in a hashed collection.
  /// </summary>
  public override int GetHashCode()
  {
    HashCode hash = new();
    hash.Add(Id, StringComparer.Ordinal);
    hash.Add(ExternalId, Comparers.ExternalId);
    hash.Add(IsActive);
    hash.Add(Status);
    hash.Add(ActivationTime);
    hash.Add(ExpirationTime);
    hash.Add(FirstName, StringComparer.Ordinal);
    hash.Add(LastName, StringComparer.Ordinal);
    hash.Add(FullName, StringComparer.Ordinal);
    hash.Add(Gender);
    hash.Add(BirthDate);
    hash.Add(Email, StringComparer.Ordinal);
    hash.Add(Phone, StringComparer.Ordinal);
    hash.Add(IsCompany);
    hash.Add(Company);
    hash.Add(Address);
    hash.Add(DeliveryAddress);
    hash.Add(CreditRate);
    hash.Add(DiscountRate);
    hash.Add(CreditAmount);
    hash.Add(CreditCurrencyLabel, StringComparer.Ordinal);
    hash.Add(Note, StringComparer.Ordinal);
    hash.Add(Meta);
    hash.Add(CreditTransactions);
    foreach (var card in cards) {
      hash.Add(card);
    } // foreach
    return hash.ToHashCode();
  }

  #endregion Equality members.

  /// <summary>
  /// Gets the identifier of the resource.
  /// </summary>
  public override string GetId() => Id;

  object IDeepCloneable.DeepClone() => DeepClone();

  /// <summary>
  /// Checks whether the given customer may be merged with this one.
  /// </summary>
  /// <param name="other">The other customer.</param>
  /// <exception cref="ArgumentNullException"><paramref name="other"/> is <c>null</c>.</exception>
  /// <exception cref="InvalidOperationException">Identifiers do not match.</exception>
  public void MergeWith(Customer other)
  {
    if (other is null) {
      throw new ArgumentNullException(nameof(other));
    } //if

    // Only checks and changes nothing. Merging passes when either Id is missing, when this
    // ExternalId is missing, or when both ExternalIds match ordinally. Ids "a" and "b" with
    // ExternalId "x" on both pass, while Ids "a" and "a" with ExternalIds "x" and "y" throw.
    var isMergeable = Id is null
      || other.Id is null
      || (StringComparer.Ordinal.Equals(Id, other.Id) && ExternalId is null)
      || ExternalId is null
      || StringComparer.Ordinal.Equals(ExternalId, other.ExternalId);

    if (isMergeable is false) {
      throw new InvalidOperationException("Unable to merge given models. Id or External Id mismatch.");
    } //if
  }

  /// <summary>
  /// Equals and GetHashCode share this comparer, so equal customers hash alike.
  /// </summary>
  public static class Comparers
  {
    /// <summary>
    /// Exposes <see cref="StringComparer"/> instance used to compare external identifiers.
    /// </summary>
    public static readonly StringComparer ExternalId = StringComparer.Ordinal;
  }

  public class CreateCustomer : VersionableModel<string>
  {
    /// <summary>
    /// The collections start non-null, so the Customer constructor and Update iterate them without
    /// checks.
    /// </summary>
    public CreateCustomer()
    {
      CreditTransactions = new();
      Cards = new();
    }

    /// <summary>
    /// Gets the identifier.
    /// </summary>
    /// <value>
    /// The identifier.
    /// </value>
    public string? Id { get; set; }

    /// <summary>
    /// Gets or sets the external identifier.
    /// </summary>
    /// <value>
    /// The external identifier.
    /// </value>
    public string? ExternalId { get; set; }

    public bool IsActive { get; set; }

    /// <summary>
    /// Gets the status.
    /// </summary>
    public CustomerState Status { get; set; }

    /// <summary>
    /// Gets the optional activation time point. Customer activation time in UTC.
    /// </summary>
    public DateTime? ActivationTime { get; set; }

    /// <summary>
    /// Gets the optional expiration time point. Customer expiration time in UTC.
    /// </summary>
    public DateTime? ExpirationTime { get; set; }

    /// <summary>
    /// Gets or sets the name of the first.
    /// </summary>
    /// <value>
    /// The name of the first.
    /// </value>
    public string? FirstName { get; set; }

    /// <summary>
    /// Gets or sets the name of the last.
    /// </summary>
    /// <value>
    /// The name of the last.
    /// </value>
    public string? LastName { get; set; }

    /// <summary>
    /// Gets or sets the full name.
    /// </summary>
    /// <value>
    /// The full name.
    /// </value>
    public string? FullName { get; set; }

    /// <summary>
    /// Gets or sets the gender.
    /// </summary>
    /// <value>
    /// The gender.
    /// </value>
    public Gender? Gender { get; set; }

    /// <summary>
    /// Gets or sets the birth date.
    /// </summary>
    /// <value>
    /// The birth date.
    /// </value>
    public DateTime? BirthDate { get; set; }

    /// <summary>
    /// Gets or sets the email address.
    /// </summary>
    /// <value>
    /// The email address.
    /// </value>
    public string? Email { get; set; }

    /// <summary>
    /// Gets or sets the phone.
    /// </summary>
    /// <value>
    /// The phone.
    /// </value>
    public string? Phone { get; set; }

    /// <summary>
    /// Determines whether customer is a company.
    /// </summary>
    /// <value>
    ///   <c>true</c> if [is company]; otherwise, <c>false</c>.
    /// </value>
    public bool IsCompany { get; set; }

    /// <summary>
    /// Gets or sets the company.
    /// </summary>
    /// <value>
    /// The company.
    /// </value>
    public CreateUpdateCustomerCompany? Company { get; set; }

    /// <summary>
    /// Gets or sets the address.
    /// </summary>
    /// <value>
    /// The address.
    /// </value>
    public CreateUpdateCustomerAddress? Address { get; set; }

    /// <summary>
    /// Gets or sets the delivery address.
    /// </summary>
    /// <value>
    /// The delivery address.
    /// </value>
    public CreateUpdateCustomerAddress? DeliveryAddress { get; set; }

    /// <summary>
    /// Gets or sets the credit rate. Exchange rate to <see cref="CreditCurrencyLabel"/>.
    /// </summary>
    /// <value>
    /// The credit rate.
    /// </value>
    public decimal CreditRate { get; set; }

    /// <summary>
    /// Gets or sets the discount rate.
    /// </summary>
    /// <value>
    /// The discount rate.
    /// </value>
    public DiscountRate DiscountRate { get; set; }

    /// <summary>
    /// Gets or sets the credit amount.
    /// </summary>
    /// <value>
    /// The credit amount.
    /// </value>
    public decimal CreditAmount { get; set; }

    /// <summary>
    /// Gets or sets the credit currency.
    /// </summary>
    /// <value>
    /// The credit currency.
    /// </value>
    public string? CreditCurrencyLabel { get; set; }

    public Collection<CustomerCard> Cards { get; set; }

    public List<CreateCustomerCreditTransaction> CreditTransactions { get; set; }

    /// <summary>
    /// Gets or sets the note.
    /// </summary>
    /// <value>
    /// The note.
    /// </value>
    public string? Note { get; set; }

    /// <summary>
    /// Gets or sets the extra metadata.
    /// </summary>
    /// <value>
    /// The metadata.
    /// </value>
    public Meta? Meta { get; set; }

    public override string GetId() => Id!;
  }

  /// <summary>
  /// Provides name generation for customer credit transactions.
  /// </summary>
  /// <seealso cref="SequentialStringInt32IdGenerator" />
  internal sealed class CustomerCreditTransactionIdGenerator(CustomerCreditTransactions transactions) : SequentialStringInt32IdGenerator
  {
    private static readonly IFormatProvider FormatProvider = CultureInfo.InvariantCulture;

    private readonly CustomerCreditTransactions transactions = transactions ?? throw new ArgumentNullException(nameof(transactions));

    protected override int GetLastId()
    {
      // The newest Id is parsed as an invariant integer. It is 0 when there are no transactions or
      // the Id is not numeric, so "7" gives 7 and "T-7" gives 0.
      return transactions.Newest is null ? 0 : Int32.TryParse(transactions.Newest.Id, NumberStyles.Integer, CultureInfo.InvariantCulture, out var newest) ? newest : 0;
    }

    /// <summary>
    /// An Id is accepted only when no held transaction already uses it.
    /// </summary>
    protected override bool IsValid(int id)
    {
      var strId = Serialize(id);
      return transactions.FindById(strId) is null;
    }

    /// <summary>
    /// The invariant culture keeps generated Ids free of culture-specific signs, so GetLastId and
    /// FindById read them back alike.
    /// </summary>
    protected override string Serialize(int id) => id.ToString(FormatProvider);
  }
}
