/*
 * Defines named keys for unique constraints and a family of storage exceptions reporting which key
 * was duplicated. They can also report the clashing value and the cash register code. DuplicateKey
 * has a fixed set of static instances compared by name. DuplicateKeyStorageException holds Key,
 * Value and CashRegisterCode and formats its message from whichever it got. Each sealed subclass
 * fixes the key, gives Value a typed view and adds its own message wording.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using WellaLio.Core.Exceptions;

using static Messages.Strings;

namespace WellaLio
{
	/// <summary>
	/// The constructor is private, so outside code cannot create keys and can only use the four
	/// static instances. Equality goes by name, not by reference.
	/// </summary>
	public sealed class DuplicateKey : IEquatable<DuplicateKey>, IEquatable<string>
	{
		/// <summary>
		/// The four instances are built once when the type is first used, each named by its text
		/// helper.
		/// </summary>
		private static readonly DuplicateKey registrationRequestUuid = new DuplicateKey(RegistrationRequestUuidKeyName());
		private static readonly DuplicateKey registrationRequestId = new DuplicateKey(RegistrationRequestIdKeyName());
		private static readonly DuplicateKey registrationRequestExternalId = new DuplicateKey(RegistrationRequestExternalIdKeyName());
		private static readonly DuplicateKey receiptRegistrationRequestReceiptId = new DuplicateKey(ReceiptRegistrationRequestReceiptIdKeyName());

		private readonly string name;

		private DuplicateKey(string name) =>
			this.name = name;

		public string Name =>
			this.name;

		public static DuplicateKey RegistrationRequestUuid =>
			registrationRequestUuid;

		public static DuplicateKey RegistrationRequestId =>
			registrationRequestId;

		public static DuplicateKey RegistrationRequestExternalId =>
			registrationRequestExternalId;

		public static DuplicateKey ReceiptRegistrationRequestReceiptId =>
			receiptRegistrationRequestReceiptId;

		/// <summary>
		/// Any object that is not a DuplicateKey becomes null through the cast and so compares
		/// unequal.
		/// </summary>
		public override bool Equals(object? obj) =>
			Equals(obj as DuplicateKey);

		/// <summary>
		/// Two keys are equal when their names match under Equals(string), so separate instances
		/// with one name count as the same key.
		/// </summary>
		public bool Equals(DuplicateKey? other)
		{
			if (other is null)
				return false;

			return Equals(other.Name);
		}

		/// <summary>
		/// The ordinal comparison is case- and culture-sensitive, so a name differing only in
		/// letter case does not match. This is what lets a key be tested against a raw name string.
		/// </summary>
		public bool Equals(string? other) =>
			string.Equals(Name, other, StringComparison.Ordinal);

		public override string ToString() =>
			Name;

		/// <summary>
		/// Hashes the name so equal names give equal hashes, matching Equals. A null name hashes to
		/// 0.
		/// </summary>
		public override int GetHashCode() =>
			Name?.GetHashCode() ?? 0;
	}

	/// <summary>
	/// Constructors come in pairs: one builds the message from its arguments, the other takes a
	/// ready message. Every path sets Key. Value and CashRegisterCode are set only by the overloads
	/// that take them and stay null otherwise.
	/// </summary>
	public class DuplicateKeyStorageException : UniqueConstraintStorageException
	{
		public DuplicateKeyStorageException(DuplicateKey key) : this(Message(key), key) { }
		public DuplicateKeyStorageException(string message, DuplicateKey key) : base(message) => this.Key = key;

		public DuplicateKeyStorageException(DuplicateKey key, object value) : this(Message(key, value), key, value) { }
		/// <summary>
		/// The value is assigned after chaining to the message-and-key constructor, which sets Key.
		/// </summary>
		public DuplicateKeyStorageException(string message, DuplicateKey key, object value) : this(message, key) => this.Value = value;

		public DuplicateKeyStorageException(DuplicateKey key, object value, Exception innerException) : this(Message(key, value), key, value, innerException) { }
		public DuplicateKeyStorageException(string message, DuplicateKey key, object value, Exception innerException) : this(message, key, innerException) => this.Value = value;

		public DuplicateKeyStorageException(DuplicateKey key, ORPCode cashRegisterCode, object value) : this(Message(key, cashRegisterCode, value), key, cashRegisterCode, value) { }
		/// <summary>
		/// Both the code and the value are set after the key, in the constructor body.
		/// </summary>
		public DuplicateKeyStorageException(string message, DuplicateKey key, ORPCode cashRegisterCode, object value) : this(message, key) { this.CashRegisterCode = cashRegisterCode; this.Value = value; }

		public DuplicateKeyStorageException(DuplicateKey key, Exception innerException) : this(Message(key), key, innerException) { }
		/// <summary>
		/// This and the message-and-key constructor are the only ones that call the base class.
		/// Every other overload ends up in one of them.
		/// </summary>
		public DuplicateKeyStorageException(string message, DuplicateKey key, Exception innerException) : base(message, innerException) => this.Key = key;

		public DuplicateKeyStorageException(DuplicateKey key, ORPCode cashRegisterCode, object value, Exception innerException) : this(Message(key, cashRegisterCode, value), key, cashRegisterCode, value, innerException) { }
		public DuplicateKeyStorageException(string message, DuplicateKey key, ORPCode cashRegisterCode, object value, Exception innerException) : this(message, key, innerException) { this.CashRegisterCode = cashRegisterCode; this.Value = value; }

		/// <summary>
		/// The key's ToString returns its Name, so the key name is what goes into the text.
		/// </summary>
		private static string Message(DuplicateKey key) =>
			$"{DuplicateKeyPrefix()}{key}{MessageEnd()}";

		/// <summary>
		/// The value comes first, then the key. For example, value 42 and a key named K give
		/// prefix, "42", separator, "K", suffix.
		/// </summary>
		private static string Message(DuplicateKey key, object value) =>
			$"{DuplicateValuePrefix()}{value}{DuplicateValueKeySeparator()}{key}{DuplicateValueSuffix()}";

		/// <summary>
		/// The code leads, then the value, then the key, each set off by its own separator.
		/// </summary>
		private static string Message(DuplicateKey key, ORPCode cashRegisterCode, object value) =>
			$"{DuplicateCashRegisterValuePrefix()}{cashRegisterCode}{CashRegisterValueSeparator()}{value}{DuplicateValueKeySeparator()}{key}{DuplicateValueSuffix()}";

		public DuplicateKey Key { get; }
		/// <summary>
		/// Null unless an overload taking an ORPCode was used.
		/// </summary>
		public ORPCode? CashRegisterCode { get; }
		public object? Value { get; }
	}

	/// <summary>
	/// Every constructor fixes the key to ReceiptRegistrationRequestReceiptId, and any value passed
	/// is a ReceiptNumberId.
	/// </summary>
	public sealed class DuplicateReceiptRegistrationRequestReceiptIdStorageException : DuplicateKeyStorageException
	{
		public DuplicateReceiptRegistrationRequestReceiptIdStorageException() : this(Message()) { }
		public DuplicateReceiptRegistrationRequestReceiptIdStorageException(string message) : base(message, DuplicateKey.ReceiptRegistrationRequestReceiptId) { }
		public DuplicateReceiptRegistrationRequestReceiptIdStorageException(ORPCode cashRegisterCode, ReceiptNumberId id) : this(Message(cashRegisterCode, id), cashRegisterCode, id) { }
		public DuplicateReceiptRegistrationRequestReceiptIdStorageException(string message, ORPCode cashRegisterCode, ReceiptNumberId id) : base(message, DuplicateKey.ReceiptRegistrationRequestReceiptId, cashRegisterCode, id) { }
		/// <summary>
		/// Having no message of its own, this overload takes the base's key-only message.
		/// </summary>
		public DuplicateReceiptRegistrationRequestReceiptIdStorageException(Exception innerException) : base(DuplicateKey.ReceiptRegistrationRequestReceiptId, innerException) { }
		public DuplicateReceiptRegistrationRequestReceiptIdStorageException(string message, Exception innerException) : base(message, DuplicateKey.ReceiptRegistrationRequestReceiptId, innerException) { }
		public DuplicateReceiptRegistrationRequestReceiptIdStorageException(ORPCode cashRegisterCode, ReceiptNumberId id, Exception innerException) : this(Message(cashRegisterCode, id), cashRegisterCode, id, innerException) { }
		public DuplicateReceiptRegistrationRequestReceiptIdStorageException(string message, ORPCode cashRegisterCode, ReceiptNumberId id, Exception innerException) : base(message, DuplicateKey.ReceiptRegistrationRequestReceiptId, cashRegisterCode, id, innerException) { }

		/// <summary>
		/// Hides the base property with a typed view. It is null when the instance was built
		/// without an id.
		/// </summary>
		public new ReceiptNumberId? Value =>
			(ReceiptNumberId?)base.Value;

		private static string Message() =>
			GetTableString2566();

		/// <summary>
		/// The text holds the receipt number, then month and year joined by a separator, then the
		/// cash register code.
		/// </summary>
		private static string Message(ORPCode cashRegisterCode, ReceiptNumberId id) =>
			$"{GetTableString2567()}{id.Number}{GetTableString2568()}{id.Month}{MonthYearSeparator()}{id.Year}{GetTableString2569()}{cashRegisterCode}{GetTableString2570()}";

		/// <summary>
		/// A null id throws ArgumentNullException. Otherwise the id is turned into a
		/// ReceiptNumberId, and its own CashRegisterCode supplies the code, so the caller passes
		/// only the message.
		/// </summary>
		public static DuplicateReceiptRegistrationRequestReceiptIdStorageException Create(string message, ReceiptId id)
		{
			if (id is null)
				throw new ArgumentNullException(IdParameterName());

			var receiptNumberId = id.ToReceiptNumberId();

			return new DuplicateReceiptRegistrationRequestReceiptIdStorageException(message, id.CashRegisterCode, receiptNumberId);
		}
	}

	/// <summary>
	/// Fixes the key to RegistrationRequestExternalId and stores an Identifier as the value.
	/// </summary>
	public sealed class DuplicateRegistrationRequestExternalIdStorageException : DuplicateKeyStorageException
	{
		public DuplicateRegistrationRequestExternalIdStorageException() : this(Message()) { }
		public DuplicateRegistrationRequestExternalIdStorageException(string message) : base(message, DuplicateKey.RegistrationRequestExternalId) { }
		public DuplicateRegistrationRequestExternalIdStorageException(ORPCode cashRegisterCode, Identifier externalId) : this(Message(cashRegisterCode, externalId), cashRegisterCode, externalId) { }
		public DuplicateRegistrationRequestExternalIdStorageException(string message, ORPCode cashRegisterCode, Identifier externalId) : base(message, DuplicateKey.RegistrationRequestExternalId, cashRegisterCode, externalId) { }
		public DuplicateRegistrationRequestExternalIdStorageException(Exception innerException) : base(DuplicateKey.RegistrationRequestExternalId, innerException) { }
		public DuplicateRegistrationRequestExternalIdStorageException(string message, Exception innerException) : base(message, DuplicateKey.RegistrationRequestExternalId, innerException) { }
		public DuplicateRegistrationRequestExternalIdStorageException(ORPCode cashRegisterCode, Identifier externalId, Exception innerException) : this(Message(cashRegisterCode, externalId), cashRegisterCode, externalId, innerException) { }
		public DuplicateRegistrationRequestExternalIdStorageException(string message, ORPCode cashRegisterCode, Identifier externalId, Exception innerException) : base(message, DuplicateKey.RegistrationRequestExternalId, cashRegisterCode, externalId, innerException) { }

		/// <summary>
		/// This is null when no external id was given to the constructor.
		/// </summary>
		public new Identifier? Value =>
			(Identifier?)base.Value;

		private static string Message() =>
			GetTableString2571();

		/// <summary>
		/// The Identifier appears through its string form, and the code follows it.
		/// </summary>
		private static string Message(ORPCode cashRegisterCode, Identifier externalId) =>
			$"{GetTableString2572()}{externalId}{GetTableString2573()}{cashRegisterCode}{GetTableString2570()}";
	}

	/// <summary>
	/// Fixes the key to RegistrationRequestId and stores a Guid, boxed in the base Value, as the
	/// value.
	/// </summary>
	public sealed class DuplicateRegistrationRequestIdStorageException : DuplicateKeyStorageException
	{
		public DuplicateRegistrationRequestIdStorageException() : this(Message()) { }
		public DuplicateRegistrationRequestIdStorageException(string message) : base(message, DuplicateKey.RegistrationRequestId) { }
		public DuplicateRegistrationRequestIdStorageException(ORPCode cashRegisterCode, Guid id) : this(Message(cashRegisterCode, id), cashRegisterCode, id) { }
		public DuplicateRegistrationRequestIdStorageException(string message, ORPCode cashRegisterCode, Guid id) : base(message, DuplicateKey.RegistrationRequestId, cashRegisterCode, id) { }
		public DuplicateRegistrationRequestIdStorageException(Exception innerException) : base(DuplicateKey.RegistrationRequestId, innerException) { }
		public DuplicateRegistrationRequestIdStorageException(string message, Exception innerException) : base(message, DuplicateKey.RegistrationRequestId, innerException) { }
		public DuplicateRegistrationRequestIdStorageException(ORPCode cashRegisterCode, Guid id, Exception innerException) : this(Message(cashRegisterCode, id), cashRegisterCode, id, innerException) { }
		public DuplicateRegistrationRequestIdStorageException(string message, ORPCode cashRegisterCode, Guid id, Exception innerException) : base(message, DuplicateKey.RegistrationRequestId, cashRegisterCode, id, innerException) { }

		/// <summary>
		/// Unboxes the stored Guid into a nullable one, so a missing value reads as null instead of
		/// throwing.
		/// </summary>
		public new Guid? Value =>
			(Guid?)base.Value;

		private static string Message() =>
			GetTableString2574();

		/// <summary>
		/// The id is optional here, but both callers always pass one.
		/// </summary>
		private static string Message(ORPCode cashRegisterCode, [AllowNull] Guid? id = default) =>
			$"{GetTableString2575()}{id}{GetTableString2573()}{cashRegisterCode}{GetTableString2570()}";
	}

	/// <summary>
	/// Fixes the key to RegistrationRequestUuid. Unlike the sibling classes, it has no message
	/// builder of its own and relies on the base's key-only and key-and-value formats.
	/// </summary>
	public sealed class DuplicateRegistrationRequestUuidStorageException : DuplicateKeyStorageException
	{
		public DuplicateRegistrationRequestUuidStorageException() : base(DuplicateKey.RegistrationRequestUuid) { }
		public DuplicateRegistrationRequestUuidStorageException(string message) : base(message, DuplicateKey.RegistrationRequestUuid) { }
		/// <summary>
		/// The base builds the text from the key and this uuid, with no cash register code.
		/// </summary>
		public DuplicateRegistrationRequestUuidStorageException(Guid uuid) : base(DuplicateKey.RegistrationRequestUuid, uuid) { }
		public DuplicateRegistrationRequestUuidStorageException(string message, Guid uuid) : base(message, DuplicateKey.RegistrationRequestUuid, uuid) { }
		public DuplicateRegistrationRequestUuidStorageException(Exception innerException) : base(DuplicateKey.RegistrationRequestUuid, innerException) { }
		public DuplicateRegistrationRequestUuidStorageException(string message, Exception innerException) : base(message, DuplicateKey.RegistrationRequestUuid, innerException) { }
		public DuplicateRegistrationRequestUuidStorageException(Guid uuid, Exception innerException) : base(DuplicateKey.RegistrationRequestUuid, uuid, innerException) { }
		public DuplicateRegistrationRequestUuidStorageException(string message, Guid uuid, Exception innerException) : base(message, DuplicateKey.RegistrationRequestUuid, uuid, innerException) { }

		/// <summary>
		/// An instance built without a uuid has no stored value, and this then returns an empty Guid.
		/// </summary>
		public new Guid Value =>
			(Guid?)base.Value ?? Guid.Empty;
	}
}
