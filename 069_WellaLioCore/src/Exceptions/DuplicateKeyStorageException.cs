using System;
using WellaLio.Core.Data;

namespace WellaLio.Core.Exceptions
{
    /// <summary>
    /// Provides an enumeration of currently supported duplicate key indexes. 
    /// </summary>
    /// <remarks>
    /// This enumeration isn't flag based. 
    /// </remarks>
    public sealed class DuplicateKey : IEquatable<DuplicateKey>, IEquatable<string>
    {
        /// <summary>
        /// Private so only the static instances below exist; comparison is still by name, not by
        /// reference.
        /// </summary>
        private DuplicateKey(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The name equals the static property name through nameof, so renaming a property changes
        /// the key value.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Provide the "Request Uuid" duplicate key.
        /// </summary>
        public static DuplicateKey RegistrationRequestUuid { get; } = new DuplicateKey(nameof(RegistrationRequestUuid));

        /// <summary>
        /// Provide the "Request Id" duplicate key.
        /// </summary>
        public static DuplicateKey RegistrationRequestId { get; } = new DuplicateKey(nameof(RegistrationRequestId));

        /// <summary>
        /// Provide the "Request External Id" duplicate key.
        /// </summary>
        public static DuplicateKey RegistrationRequestExternalId { get; } = new DuplicateKey(nameof(RegistrationRequestExternalId));

        /// <summary>
        /// Provide the "Receipt Request receipt Id" duplicate key.
        /// </summary>
        public static DuplicateKey ReceiptRegistrationRequestReceiptId { get; } = new DuplicateKey(nameof(ReceiptRegistrationRequestReceiptId));

        public override bool Equals(object obj)
        {
            // Any object that is not a DuplicateKey, including a plain string, compares unequal
            // through this overload.
            return Equals(obj as DuplicateKey);
        }

        /// <inheritdoc/>
        public bool Equals(DuplicateKey other)
        {
            if (other is null)
                return false;

            // Two keys are equal when their names match ordinally, case-sensitively.
            return Equals(other.Name);
        }

        /// <inheritdoc/>
        public bool Equals(string other)
        {
            // Lets a key be compared directly with a stored index name, such as
            // RegistrationRequestId.
            return string.Equals(Name, other, StringComparison.Ordinal);
        }

        public override string ToString()
        {
            return Name;
        }

        public override int GetHashCode()
        {
            // Hashes by Name to agree with the name-based Equals.
            return Name?.GetHashCode() ?? 0;
        }
    }

    /// <summary>
    /// Represents an error in the data storage as a result of a duplicate key value during an insert or update operation.
    /// </summary>
    public class DuplicateKeyStorageException : UniqueConstraintStorageException
    {
        /// <summary>
        /// Base for all duplicate key errors; Key names the index, while Value and CashRegisterCode
        /// are set only by the constructors that take them.
        /// </summary>
        public DuplicateKeyStorageException(DuplicateKey key) : this(GetMessage(key), key)
        { }

        public DuplicateKeyStorageException(string message, DuplicateKey key) : base(message)
        {
            Key = key;
        }

        public DuplicateKeyStorageException(DuplicateKey key, object value) : this(GetMessage(key, value), key, value)
        { }

        /// <summary>
        /// Chains to the key-only constructor, then stores the conflicting value.
        /// </summary>
        public DuplicateKeyStorageException(string message, DuplicateKey key, object value) : this(message, key)
        {
            Value = value;
        }

        public DuplicateKeyStorageException(DuplicateKey key, object value, Exception innerException) : this(GetMessage(key, value), key, value, innerException)
        { }

        public DuplicateKeyStorageException(string message, DuplicateKey key, object value, Exception innerException) : this(message, key, innerException)
        {
            Value = value;
        }

        /// <summary>
        /// The message names the register, value and index, in that order of its placeholders.
        /// </summary>
        public DuplicateKeyStorageException(DuplicateKey key, ORPCode cashRegisterCode, object value) : this(GetMessage(key, cashRegisterCode, value), key, cashRegisterCode, value)
        { }

        public DuplicateKeyStorageException(string message, DuplicateKey key, ORPCode cashRegisterCode, object value) : this(message, key)
        {
            CashRegisterCode = cashRegisterCode;
            Value = value;
        }

        public DuplicateKeyStorageException(DuplicateKey key, Exception innerException) : this(GetMessage(key), key, innerException)
        { }

        /// <summary>
        /// Inner exception forms chain here so Key is always set, whichever overload is used.
        /// </summary>
        public DuplicateKeyStorageException(string message, DuplicateKey key, Exception innerException) : base(message, innerException)
        {
            Key = key;
        }

        public DuplicateKeyStorageException(DuplicateKey key, ORPCode cashRegisterCode, object value, Exception innerException) : this(GetMessage(key, cashRegisterCode, value), key, cashRegisterCode, value, innerException)
        { }

        public DuplicateKeyStorageException(string message, DuplicateKey key, ORPCode cashRegisterCode, object value, Exception innerException) : this(message, key, innerException)
        {
            CashRegisterCode = cashRegisterCode;
            Value = value;
        }

        private static string GetMessage(DuplicateKey key)
        {
            // Used when the conflicting value is not known; only the index name appears.
            return string.Format("Úložisko už obsahuje záznam s rovnakou hodnotou pre index '{0}'", key);
        }

        private static string GetMessage(DuplicateKey key, object value)
        {
            // The value is formatted with its own ToString, so a null value leaves the quotes
            // empty.
            return string.Format("Úložisko už obsahuje záznam s hodnotou '{0}' pre index '{1}'.", value, key);
        }

        private static string GetMessage(DuplicateKey key, ORPCode cashRegisterCode, object value)
        {
            return string.Format("Úložisko už obsahuje záznam pre daný kód on-line registračnej pokladne '{0}' s hodnotou '{1}' pre index '{2}'.", cashRegisterCode, value, key);
        }

        /// <summary>
        /// Always set, since every constructor chain ends at one that assigns Key.
        /// </summary>
        public DuplicateKey Key { get; }
        public ORPCode CashRegisterCode { get; }
        /// <summary>
        /// Typed as object; the sealed subclasses below hide it with the type their index uses.
        /// </summary>
        public object Value { get; }
    }

    /// <summary>
    /// Represents an error in the data storage as a result of a duplicate <see cref="ReceiptNumberId"/> key value during an insert or update operation.
    /// </summary>
    public sealed class DuplicateReceiptRegistrationRequestReceiptIdStorageException : DuplicateKeyStorageException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateReceiptRegistrationRequestReceiptIdStorageException"/> class.
        /// </summary>
        public DuplicateReceiptRegistrationRequestReceiptIdStorageException() : this(GetMessage())
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateReceiptRegistrationRequestReceiptIdStorageException"/> class with a specified message that describes the current exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        public DuplicateReceiptRegistrationRequestReceiptIdStorageException(string message) : base(message, DuplicateKey.ReceiptRegistrationRequestReceiptId)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateReceiptRegistrationRequestReceiptIdStorageException"/> class.
        /// </summary>
        /// <param name="cashRegisterCode">Conflict receipt ID cash registration code value.</param>
        /// <param name="id">Conflict receipt ID value.</param>
        public DuplicateReceiptRegistrationRequestReceiptIdStorageException(ORPCode cashRegisterCode, ReceiptNumberId id) : this(GetMessage(cashRegisterCode, id), cashRegisterCode, id)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateReceiptRegistrationRequestReceiptIdStorageException"/> class with a specified message that describes the current exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="cashRegisterCode">Conflict receipt ID cash registration code value.</param>
        /// <param name="id">Conflict receipt ID value.</param>
        public DuplicateReceiptRegistrationRequestReceiptIdStorageException(string message, ORPCode cashRegisterCode, ReceiptNumberId id) : base(message, DuplicateKey.ReceiptRegistrationRequestReceiptId, cashRegisterCode, id)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateReceiptRegistrationRequestReceiptIdStorageException"/> class 
        /// with a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="innerException">An error occurred</param>
        public DuplicateReceiptRegistrationRequestReceiptIdStorageException(Exception innerException) : base(DuplicateKey.ReceiptRegistrationRequestReceiptId, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateReceiptRegistrationRequestReceiptIdStorageException"/> class 
        /// with a specified message that describes the current exception and a reference to the inner exception that is the cause of 
        /// this exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="innerException">An error occurred</param>
        public DuplicateReceiptRegistrationRequestReceiptIdStorageException(string message, Exception innerException) : base(message, DuplicateKey.ReceiptRegistrationRequestReceiptId, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateReceiptRegistrationRequestReceiptIdStorageException"/> class 
        /// with a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="cashRegisterCode">Conflict receipt ID cash registration code value.</param>
        /// <param name="id">Conflict receipt ID value.</param>
        /// <param name="innerException">An error occurred</param>
        public DuplicateReceiptRegistrationRequestReceiptIdStorageException(ORPCode cashRegisterCode, ReceiptNumberId id, Exception innerException) : this(GetMessage(cashRegisterCode, id), cashRegisterCode, id, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateReceiptRegistrationRequestReceiptIdStorageException"/> class 
        /// with a specified message that describes the current exception and a reference to the inner exception that is the cause of 
        /// this exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="cashRegisterCode">Conflict receipt ID cash registration code value.</param>
        /// <param name="id">Conflict receipt ID value.</param>
        /// <param name="innerException">An error occurred</param>
        public DuplicateReceiptRegistrationRequestReceiptIdStorageException(string message, ORPCode cashRegisterCode, ReceiptNumberId id, Exception innerException) : base(message, DuplicateKey.ReceiptRegistrationRequestReceiptId, cashRegisterCode, id, innerException)
        { }

        /// <summary>
        /// Typed as nullable because the constructors without an id leave the base value null.
        /// </summary>
        public new ReceiptNumberId? Value => (ReceiptNumberId?)base.Value;

        private static string GetMessage()
        {
            // Used when neither register nor receipt id is known.
            return "Doklad s rovnakým číslom už existuje.";
        }

        private static string GetMessage(ORPCode cashRegisterCode, ReceiptNumberId id)
        {
            // For example, number 15 of month 3 in year 2024 for a register renders as '15' z
            // 3/2024.
            return string.Format("Záznam s číslom dokladu '{0}' z {1}/{2} pre on-line registračnú pokladňu '{3}' už existuje.", id.Number, id.Month, id.Year, cashRegisterCode);
        }

        /// <summary>
        /// Create an instance of <see cref="DuplicateReceiptRegistrationRequestReceiptIdStorageException"/> type.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="id">Conflict receipt ID value.</param>
        /// <returns></returns>
        public static DuplicateReceiptRegistrationRequestReceiptIdStorageException Create(string message, ReceiptId id)
        {
            // Guarded because the cash register code and receipt number are both read from id.
            if (id is null)
                throw new ArgumentNullException(nameof(id));

            // The cash register code is taken from the same receipt id, so both parts of the key
            // come from one value.
            var receiptId = id.ToReceiptNumberId();
            return new DuplicateReceiptRegistrationRequestReceiptIdStorageException(message, id.CashRegisterCode, receiptId);
        }
    }

    /// <summary>
    /// Represents an error in the data storage as a result of a duplicate external ID key value during an insert or update operation.
    /// </summary>
    public sealed class DuplicateRegistrationRequestExternalIdStorageException : DuplicateKeyStorageException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestExternalIdStorageException"/> class.
        /// </summary>
        public DuplicateRegistrationRequestExternalIdStorageException() : this(GetMessage())
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestExternalIdStorageException"/> class with a specified message that describes the current exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        public DuplicateRegistrationRequestExternalIdStorageException(string message) : base(message, DuplicateKey.RegistrationRequestExternalId)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestExternalIdStorageException"/> class.
        /// </summary>
        /// <param name="cashRegisterCode">Conflict external identifier cash registration code value.</param>
        /// <param name="externalId">Conflict external identifier value.</param>
        public DuplicateRegistrationRequestExternalIdStorageException(ORPCode cashRegisterCode, ID externalId) : this(GetMessage(cashRegisterCode, externalId), cashRegisterCode, externalId)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestExternalIdStorageException"/> class with a specified message that describes the current exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="cashRegisterCode">Conflict external identifier cash registration code value.</param>
        /// <param name="externalId">Conflict external identifier value.</param>
        public DuplicateRegistrationRequestExternalIdStorageException(string message, ORPCode cashRegisterCode, ID externalId) : base(message, DuplicateKey.RegistrationRequestExternalId, cashRegisterCode, externalId)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestExternalIdStorageException"/> class 
        /// with a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="innerException">An error occurred</param>
        public DuplicateRegistrationRequestExternalIdStorageException(Exception innerException) : base(DuplicateKey.RegistrationRequestExternalId, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestExternalIdStorageException"/> class 
        /// with a specified message that describes the current exception and a reference to the inner exception that is the cause of 
        /// this exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="innerException">An error occurred</param>
        public DuplicateRegistrationRequestExternalIdStorageException(string message, Exception innerException) : base(message, DuplicateKey.RegistrationRequestExternalId, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestExternalIdStorageException"/> class 
        /// with a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="cashRegisterCode">Conflict external identifier cash registration code value.</param>
        /// <param name="externalId">Conflict external identifier value.</param>
        /// <param name="innerException">An error occurred</param>
        public DuplicateRegistrationRequestExternalIdStorageException(ORPCode cashRegisterCode, ID externalId, Exception innerException) : this(GetMessage(cashRegisterCode, externalId), cashRegisterCode, externalId, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestExternalIdStorageException"/> class 
        /// with a specified message that describes the current exception and a reference to the inner exception that is the cause of 
        /// this exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="cashRegisterCode">Conflict external identifier cash registration code value.</param>
        /// <param name="externalId">Conflict external identifier value.</param>
        /// <param name="innerException">An error occurred</param>
        public DuplicateRegistrationRequestExternalIdStorageException(string message, ORPCode cashRegisterCode, ID externalId, Exception innerException) : base(message, DuplicateKey.RegistrationRequestExternalId, cashRegisterCode, externalId, innerException)
        { }

        /// <summary>
        /// A direct cast: a constructor without an id leaves this null, and a value of another type
        /// would throw when read.
        /// </summary>
        public new ID Value => (ID)base.Value;

        private static string GetMessage()
        {
            return "Záznam s rovnakou hodnotou externého identifikátora už existuje.";
        }

        private static string GetMessage(ORPCode cashRegisterCode, ID id)
        {
            // Both the external id and the register are named, since the conflict is on that pair.
            return string.Format("Záznam s externým identifikátorom '{0}' pre on-line registračnú pokladňu '{1}' už existuje.", id, cashRegisterCode);
        }
    }

    /// <summary>
    /// Represents an error in the data storage as a result of a duplicate request ID key value during an insert or update operation.
    /// </summary>
    public sealed class DuplicateRegistrationRequestIdStorageException : DuplicateKeyStorageException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestIdStorageException"/> class.
        /// </summary>
        public DuplicateRegistrationRequestIdStorageException() : this(GetMessage())
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestIdStorageException"/> class with a specified message that describes the current exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        public DuplicateRegistrationRequestIdStorageException(string message) : base(message, DuplicateKey.RegistrationRequestId)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestIdStorageException"/> class.
        /// </summary>
        /// <param name="cashRegisterCode">Conflict request ID cash registration code value.</param>
        /// <param name="id">Conflict request ID value.</param>
        public DuplicateRegistrationRequestIdStorageException(ORPCode cashRegisterCode, Guid id) : this(GetMessage(cashRegisterCode, id), cashRegisterCode, id)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestIdStorageException"/> class with a specified message that describes the current exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="cashRegisterCode">Conflict request ID cash registration code value.</param>
        /// <param name="id">Conflict request ID value.</param>
        public DuplicateRegistrationRequestIdStorageException(string message, ORPCode cashRegisterCode, Guid id) : base(message, DuplicateKey.RegistrationRequestId, cashRegisterCode, id)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestIdStorageException"/> class 
        /// with a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="innerException">An error occurred</param>
        public DuplicateRegistrationRequestIdStorageException(Exception innerException) : base(DuplicateKey.RegistrationRequestId, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestIdStorageException"/> class 
        /// with a specified message that describes the current exception and a reference to the inner exception that is the cause of 
        /// this exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="innerException">An error occurred</param>
        public DuplicateRegistrationRequestIdStorageException(string message, Exception innerException) : base(message, DuplicateKey.RegistrationRequestId, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestIdStorageException"/> class 
        /// with a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="cashRegisterCode">Conflict request ID cash registration code value.</param>
        /// <param name="id">Conflict request ID value.</param>
        /// <param name="innerException">An error occurred</param>
        public DuplicateRegistrationRequestIdStorageException(ORPCode cashRegisterCode, Guid id, Exception innerException) : this(GetMessage(cashRegisterCode, id), cashRegisterCode, id, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestIdStorageException"/> class 
        /// with a specified message that describes the current exception and a reference to the inner exception that is the cause of 
        /// this exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="cashRegisterCode">Conflict request ID cash registration code value.</param>
        /// <param name="id">Conflict request ID value.</param>
        /// <param name="innerException">An error occurred</param>
        public DuplicateRegistrationRequestIdStorageException(string message, ORPCode cashRegisterCode, Guid id, Exception innerException) : base(message, DuplicateKey.RegistrationRequestId, cashRegisterCode, id, innerException)
        { }

        /// <summary>
        /// Nullable because only some constructors supply the id.
        /// </summary>
        public new Guid? Value => (Guid?)base.Value;

        private static string GetMessage()
        {
            return "Záznam s rovnakou hodnotou identifikátora už existuje.";
        }

        /// <summary>
        /// The id defaults to null, which would format as an empty value in the message.
        /// </summary>
        private static string GetMessage(ORPCode cashRegisterCode, Guid? id = null)
        {
            return string.Format("Záznam s identifikátorom '{0}' pre on-line registračnú pokladňu '{1}' už existuje.", id, cashRegisterCode);
        }
    }

    /// <summary>
    /// Represents an error in the data storage as a result of a duplicate UUID values during an insert or update operation.
    /// </summary>
    public sealed class DuplicateRegistrationRequestUuidStorageException : DuplicateKeyStorageException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestUuidStorageException"/> class.
        /// </summary>
        public DuplicateRegistrationRequestUuidStorageException() : base(DuplicateKey.RegistrationRequestUuid)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestUuidStorageException"/> class 
        /// with a specified message that describes the current exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        public DuplicateRegistrationRequestUuidStorageException(string message) : base(message, DuplicateKey.RegistrationRequestUuid)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestUuidStorageException"/> class.
        /// </summary>
        /// <param name="uuid">Conflict value value.</param>
        public DuplicateRegistrationRequestUuidStorageException(Guid uuid) : base(DuplicateKey.RegistrationRequestUuid, uuid)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestUuidStorageException"/> class 
        /// with a specified message that describes the current exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="uuid">Conflict value value.</param>
        public DuplicateRegistrationRequestUuidStorageException(string message, Guid uuid) : base(message, DuplicateKey.RegistrationRequestUuid, uuid)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestUuidStorageException"/> class 
        /// with a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="innerException">An error occurred</param>
        public DuplicateRegistrationRequestUuidStorageException(Exception innerException) : base(DuplicateKey.RegistrationRequestUuid, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestUuidStorageException"/> class 
        /// with a specified message that describes the current exception and a reference to the inner exception that is the cause of 
        /// this exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="innerException">An error occurred</param>
        public DuplicateRegistrationRequestUuidStorageException(string message, Exception innerException) : base(message, DuplicateKey.RegistrationRequestUuid, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestUuidStorageException"/> class 
        /// with a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="uuid">Conflict value value.</param>
        /// <param name="innerException">An error occurred</param>
        public DuplicateRegistrationRequestUuidStorageException(Guid uuid, Exception innerException) : base(DuplicateKey.RegistrationRequestUuid, uuid, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateRegistrationRequestUuidStorageException"/> class 
        /// with a specified message that describes the current exception and a reference to the inner exception that is the cause of 
        /// this exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="uuid">Conflict value value.</param>
        /// <param name="innerException">An error occurred</param>
        public DuplicateRegistrationRequestUuidStorageException(string message, Guid uuid, Exception innerException) : base(message, DuplicateKey.RegistrationRequestUuid, uuid, innerException)
        { }

        /// <summary>
        /// Not nullable: the constructors without a uuid leave the base value null, and reading
        /// this then returns an empty Guid.
        /// </summary>
        public new Guid Value => (Guid?)base.Value ?? Guid.Empty;
    }
}
