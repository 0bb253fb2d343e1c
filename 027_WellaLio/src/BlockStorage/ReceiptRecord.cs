/*
 * Keeps a receipt entry's fields as a dictionary from StorageKey to encoded bytes. Each typed
 * property reads or writes one slot through a small converter for its type. An absent key means
 * the value is unset: nullable properties return null, plain ones return the type's default, and
 * the Get methods throw KeyNotFoundException. Writing null removes the key rather than storing
 * empty bytes. Receipt number, month and year sit in three separate keys and are joined into a
 * ReceiptNumberId only when all three are present.
 */
using App.Transport;
using CollectionExtensions;
using WellaLio;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using WellaLio.Core.Data;

namespace BlockStorage
{
	internal sealed class ReceiptRecord 
		: ReceiptRecordBase
	{
		/// <summary>
		/// Each member names one slot in the byte dictionary; all thirteen numbers are distinct, so
		/// no two properties share a slot.
		/// </summary>
		internal enum StorageKey
		{
			EntryType2 = 116,
			CashRegisterCode2 = 111,
			CreateDate2 = 99,
			IsProcessed2 = 112,
			UUID2 = 105,
			OriginUUID2 = 102,
			InternalId2 = 100,
			ExternalId2 = 101,
			SendingCount2 = 115,
			ReceiptNumber2 = 110,
			ReceiptMonth2 = 109,
			ReceiptYear2 = 121,
			UnprocessedRequestsSignature2 = 113,
		}

		/// <summary>
		/// The record's only state: every property reads and writes here, and GetReadOnlyValues
		/// exposes these same entries.
		/// </summary>
		private readonly IDictionary<StorageKey, byte[]> values;

		public ReceiptRecord()
			: this(new Dictionary<StorageKey, byte[]>())
		{
		}

		/// <summary>
		/// Keeps the caller's dictionary itself, not a copy, so writes through this record's
		/// setters show up in that dictionary.
		/// </summary>
		public ReceiptRecord(IDictionary<StorageKey, byte[]> data)
		{
			values = data ?? throw new ArgumentNullException(nameof(data));
		}

		/// <summary>
		/// Fills each field through the private setters, so each null argument simply leaves its
		/// key absent; a null receiptNumberId leaves all three number keys absent.
		/// </summary>
		public ReceiptRecord(EntryType2 entryType, DateTimeOffset createDate, ORPCode cashRegisterCode, bool? isProcessed, 
			Guid? uuid, Guid? originUUID, Guid? internalId, ID externalId, uint? sendingCount, 
			ReceiptNumberId? receiptNumberId, string unprocessedRequestsSignature)
			: this()
		{
			EntryType = entryType;
			CreateDate = createDate;
			CashRegisterCode = cashRegisterCode;
			IsProcessed = isProcessed;
			UUID = uuid;
			OriginUUID = originUUID;
			InternalId = internalId;
			ExternalId = externalId;
			SendingCount = sendingCount;
			ReceiptNumberId = receiptNumberId;
			UnprocessedRequestsSignature = unprocessedRequestsSignature;
		}

		public EntryType2 EntryType
		{
			// A missing key does not throw: it reads as byte 0 cast to EntryType2.
			get => (EntryType2)BytesDataToValue<byte>(StorageKey.EntryType2, ByteConverter.Instance);
			private set => ValueToBytesData(StorageKey.EntryType2, ByteConverter.Instance, (byte)value);
		}

		/// <summary>
		/// Converts by numeric value alone, so EntryType2 and MemoryEntryType members correspond
		/// only where their numbers match.
		/// </summary>
		WellaLio.Infrastructure.Storage.Core.Memory.Domain.MemoryEntryType ReceiptRecordBase.EntryType => (WellaLio.Infrastructure.Storage.Core.Memory.Domain.MemoryEntryType)EntryType;

		public DateTimeOffset CreateDate
		{
			// Stored as Unix milliseconds, so sub-millisecond ticks are dropped and the value
			// reads back at the same instant with a zero offset; a time at offset +02:00 comes
			// back as the equivalent UTC time.
			get => BytesDataToValue<DateTimeOffset>(StorageKey.CreateDate2, DateTimeOffsetConverter.Instance);
			private set => ValueToBytesData(StorageKey.CreateDate2, DateTimeOffsetConverter.Instance, value);
		}

		public ORPCode CashRegisterCode
		{
			// The code is stored as UTF-8 text; when the key is missing, the cast receives null.
			get => (ORPCode)BytesDataToValue<string>(StorageKey.CashRegisterCode2, StringConverter2.Instance);
			private set => ValueToBytesData(StorageKey.CashRegisterCode2, StringConverter2.Instance, (string)value);
		}

		public bool? IsProcessed
		{
			get => BytesDataToNullableValue<bool>(StorageKey.IsProcessed2, BoolConverter.Instance);
			private set => NullableValueToBytesData(StorageKey.IsProcessed2, BoolConverter.Instance, value);
		}

		public Guid? UUID
		{
			get => BytesDataToNullableValue<Guid>(StorageKey.UUID2, GuidConverter.Instance);
			private set => NullableValueToBytesData(StorageKey.UUID2, GuidConverter.Instance, value);
		}

		public Guid? OriginUUID
		{
			get => BytesDataToNullableValue<Guid>(StorageKey.OriginUUID2, GuidConverter.Instance);
			private set => NullableValueToBytesData(StorageKey.OriginUUID2, GuidConverter.Instance, value);
		}

		public Guid? InternalId
		{
			get => BytesDataToNullableValue<Guid>(StorageKey.InternalId2, GuidConverter.Instance);
			private set => NullableValueToBytesData(StorageKey.InternalId2, GuidConverter.Instance, value);
		}

		public ID ExternalId
		{
			get => (ID)BytesDataToValue<string>(StorageKey.ExternalId2, StringConverter2.Instance);
			private set => ValueToBytesData(StorageKey.ExternalId2, StringConverter2.Instance, (string)value);
		}

		public uint? SendingCount
		{
			get => BytesDataToNullableValue<uint>(StorageKey.SendingCount2, UIntConverter.Instance);
			private set => NullableValueToBytesData(StorageKey.SendingCount2, UIntConverter.Instance, value);
		}

		public ReceiptNumberId? ReceiptNumberId
		{
			get
			{
				// Only Sale and Return entries must carry a receipt number, and for them a missing
				// or partial number throws. Every other type yields null even when the three keys
				// are stored.
				switch (EntryType)
				{
					case EntryType2.Sale:
					case EntryType2.Return:
						if (TryGetReceiptNumberId(out ReceiptNumberId value))
							return value;
						else
							throw new InvalidOperationException($"{nameof(EntryType)} is set to {EntryType} but {nameof(ReceiptNumberId)} has not been set.");
					default:
						return null;
				}
			}

			// Splits the id over three keys; assigning null clears all three, so a later
			// TryGetReceiptNumberId returns false.
			private set
			{
				ReceiptNumber = value?.Number;
				ReceiptMonth = value?.Month;
				ReceiptYear = value?.Year;
			}
		}

		public string UnprocessedRequestsSignature
		{
			get => BytesDataToValue<string>(StorageKey.UnprocessedRequestsSignature2, StringConverter2.Instance);
			// The only property with a public setter, so the signature can change after
			// construction; setting null removes its key.
			set => ValueToBytesData(StorageKey.UnprocessedRequestsSignature2, StringConverter2.Instance, value);
		}

		public IReadOnlyDictionary<StorageKey, byte[]> GetReadOnlyValues()
		{
			// ReadOnlyDictionary wraps the live dictionary, so later writes to this record are
			// visible through the returned view.
			return new ReadOnlyDictionary<StorageKey, byte[]>(values);
		}

		public bool TryGetReceiptNumberId(out ReceiptNumberId receiptNumberId)
		{
			// Succeeds only when number, month and year are all stored. If any one is missing, for
			// instance a year without a month, the out value is default and the result is false.
			if (ReceiptNumber is ReceiptNumber num && ReceiptMonth is Month month && ReceiptYear is Year year)
			{
				receiptNumberId = new ReceiptNumberId(year: year, month: month, number: num);
				return true;
			}

			receiptNumberId = default(ReceiptNumberId);
			return false;
		}

		public ReceiptNumber? ReceiptNumber
		{
			get
			{
				// With no key the property is null rather than a zero receipt number.
				if (BytesDataToNullableValue<uint>(StorageKey.ReceiptNumber2, UIntConverter.Instance) is uint value)
					return (ReceiptNumber)value;
				return null;
			}

			// ReceiptNumber goes through an explicit uint conversion; null removes the key.
			private set => NullableValueToBytesData<uint>(StorageKey.ReceiptNumber2, UIntConverter.Instance, value.HasValue ? (uint)value.Value : null);
		}

		public Month? ReceiptMonth
		{
			get
			{
				if (BytesDataToNullableValue<byte>(StorageKey.ReceiptMonth2, ByteConverter.Instance) is byte value)
					return (Month)value;
				return null;
			}

			// The month takes a single byte, while the year below takes two bytes through the
			// ushort converter.
			private set => NullableValueToBytesData(StorageKey.ReceiptMonth2, ByteConverter.Instance, value?.ToByte());
		}

		public Year? ReceiptYear
		{
			get
			{
				if (BytesDataToNullableValue<ushort>(StorageKey.ReceiptYear2, UShortConverter.Instance) is ushort value)
					return (Year)value;
				return null;
			}

			private set => NullableValueToBytesData(StorageKey.ReceiptYear2, UShortConverter.Instance, value?.ToUInt16());
		}

		/// <summary>
		/// Unlike the CashRegisterCode property, which casts null when the key is absent, this
		/// throws KeyNotFoundException.
		/// </summary>
		public ORPCode GetCashRegisterCode() => (ORPCode)BytesDataToValueRequired<string>(StorageKey.CashRegisterCode2, StringConverter2.Instance);

		public bool GetIsProcessed() => BytesDataToValueRequired<bool>(StorageKey.IsProcessed2, BoolConverter.Instance);

		public Guid GetUUID() => BytesDataToValueRequired<Guid>(StorageKey.UUID2, GuidConverter.Instance);

		public Guid GetOriginUUID() => BytesDataToValueRequired<Guid>(StorageKey.OriginUUID2, GuidConverter.Instance);

		public Guid GetInternalId() => BytesDataToValueRequired<Guid>(StorageKey.InternalId2, GuidConverter.Instance);

		public uint GetSendingCount() => BytesDataToValueRequired<uint>(StorageKey.SendingCount2, UIntConverter.Instance);

		public ReceiptNumber GetReceiptNumber() => (ReceiptNumber)BytesDataToValueRequired<uint>(StorageKey.ReceiptNumber2, UIntConverter.Instance);

		/// <summary>
		/// Decodes the signature key with the same string converter.
		/// </summary>
		public string GetUnprocessedRequestsSignature() => BytesDataToValueRequired<string>(StorageKey.UnprocessedRequestsSignature2, StringConverter2.Instance);

		/// <summary>
		/// Reads the three keys directly and ignores EntryType. Unlike the ReceiptNumberId property
		/// it works for any entry type, but it throws KeyNotFoundException if any key is missing,
		/// checking the number first.
		/// </summary>
		public ReceiptNumberId GetReceiptNumberId()
		{
			ReceiptNumber number = GetReceiptNumber();
			byte month = BytesDataToValueRequired<byte>(StorageKey.ReceiptMonth2, ByteConverter.Instance);
			ushort year = BytesDataToValueRequired<ushort>(StorageKey.ReceiptYear2, UShortConverter.Instance);
			return new ReceiptNumberId(year: (Year)year, month: (Month)month, number: number);
		}

		/// <summary>
		/// Falls back to default(T) when the key is absent: null for strings, zero for numbers.
		/// </summary>
		private T BytesDataToValue<T>(StorageKey id, IValueConverter<T> converter)
		{
			if (TryBytesDataToValue<T>(id, converter, out T value))
				return value;
			return default(T);
		}

		private T? BytesDataToNullableValue<T>(StorageKey id, IValueConverter<T> converter) where T : struct
		{
			if (TryBytesDataToValue<T>(id, converter, out T value))
				return value;
			else
				return null;
		}

		/// <summary>
		/// The shared lookup behind every getter. A present key is decoded by the converter, whose
		/// own exceptions for short or malformed bytes pass straight to the caller.
		/// </summary>
		private bool TryBytesDataToValue<T>(StorageKey id, IValueConverter<T> converter, out T value)
		{
			if (converter == null)
				throw new ArgumentNullException(nameof(converter));

			if (values.TryGetValue(id, out byte[]? data))
			{
				value = converter.FromBytes(data);
				return true;
			}

			value = default(T);
			return false;
		}

		/// <summary>
		/// Backs the Get methods, which treat an absent key as a data error rather than an unset
		/// value.
		/// </summary>
		private T BytesDataToValueRequired<T>(StorageKey id, IValueConverter<T> converter)
		{
			if (TryBytesDataToValue<T>(id, converter, out T value))
				return value;
			else
				throw new KeyNotFoundException($"Given {nameof(StorageKey)} {id} is missing. It is either not required or DB data has not been initialized properly.");
		}

		private void ValueToBytesData<T>(StorageKey id, IValueConverter<T> converter, T value)
		{
			if (converter == null)
				throw new ArgumentNullException(nameof(converter));

			// For value types this test is always true, so only a null string reaches Remove; a
			// null is therefore never stored as bytes.
			if (value is not null)
				values[id] = converter.ToBytes(value);
			else
				Remove(id);
		}

		private void NullableValueToBytesData<T>(StorageKey id, IValueConverter<T> converter, T? value) where T : struct
		{
			if (converter == null)
				throw new ArgumentNullException(nameof(converter));

			// An unset nullable removes the key, so null is represented by absence, not by a
			// sentinel byte.
			if (value.HasValue)
				values[id] = converter.ToBytes(value.Value);
			else
				Remove(id);
		}

		/// <summary>
		/// Removing a key that is not present does nothing; the bool result is discarded.
		/// </summary>
		private void Remove(StorageKey id)
		{
			_ = values.Remove(id);
		}

		// - private interface IValueConverter

		private interface IValueConverter<T>
		{
			/// <summary>
			/// Decodes one dictionary slot; ToBytes must produce bytes that FromBytes turns back
			/// into the same value.
			/// </summary>
			T FromBytes(byte[] data);

			byte[] ToBytes(T value);
		}

		// - private class NullableValueConverter

		private class NullableValueConverter<T> : IValueConverter<T?> where T : struct
		{
			private readonly IValueConverter<T> inner;

			public NullableValueConverter(IValueConverter<T> innerConverter)
			{
				inner = innerConverter ?? throw new ArgumentNullException(nameof(innerConverter));
			}

			public T? FromBytes(byte[] data)
			{
				if (data is null || data.Length == 0)
					return null;

				return inner.FromBytes(data);
			}

			public byte[] ToBytes(T? value)
			{
				if (value is T actual)
					return inner.ToBytes(actual);
				return null;
			}
		}

		// - private class StringConverter2

		private class StringConverter2 : IValueConverter<string>
		{
			private static readonly StringConverter2 instance = new StringConverter2();
			private static readonly Encoding encoding = Encoding.UTF8;

			public static StringConverter2 Instance => instance;

			public string FromBytes(byte[] data)
			{
				if (data == null)
					return null;

				// An empty string is stored as zero bytes and still counts as a present key.
				return encoding.GetString(data);
			}

			public byte[] ToBytes(string value)
			{
				if (value == null)
					return null;

				return encoding.GetBytes(value);
			}
		}

		// - private class DateTimeOffsetConverter

		private class DateTimeOffsetConverter : IValueConverter<DateTimeOffset>
		{
			private static readonly DateTimeOffsetConverter instance = new DateTimeOffsetConverter();

			public static DateTimeOffsetConverter Instance => instance;

			public DateTimeOffset FromBytes(byte[] data)
			{
				// The first eight bytes hold the millisecond count as written through
				// EndianConverter by ToBytes; fewer than eight bytes makes BitConverter throw.
				long milliseconds = BitConverter.ToInt64(data, startIndex: 0);
				return DateTimeOffset.FromUnixTimeMilliseconds(EndianConverter.ToNetworkOrder(milliseconds));
			}

			public byte[] ToBytes(DateTimeOffset value)
			{
				long milliseconds = value.ToUnixTimeMilliseconds();
				return BitConverter.GetBytes(EndianConverter.ToBigEndian(milliseconds));
			}
		}

		// - private class ByteConverter

		private class ByteConverter : IValueConverter<byte>
		{
			private static readonly ByteConverter instance = new ByteConverter();

			public static ByteConverter Instance => instance;

			public byte FromBytes(byte[] data)
			{
				if (data == null)
					throw new ArgumentNullException(nameof(data));

				if (data.Length == 0)
					throw new ArgumentException($"Value must be at least one byte long.", nameof(data));

				// Only the first byte is used; any extra bytes are ignored.
				byte value = data[0];
				return value;
			}

			public byte[] ToBytes(byte value)
			{
				return new byte[] { value };
			}
		}

		// - private class BoolConverter

		private class BoolConverter : IValueConverter<bool>
		{
			private static readonly BoolConverter instance = new BoolConverter();

			public static BoolConverter Instance => instance;

			public bool FromBytes(byte[] data)
			{
				if (data == null)
					throw new ArgumentNullException(nameof(data));

				if (data.Length == 0)
					throw new ArgumentException($"Value must be at least one byte long.", nameof(data));

				// Only a stored 1 means true; 0, 2 or any other byte reads as false.
				bool value = data[0] == 1;
				return value;
			}

			public byte[] ToBytes(bool value)
			{
				return new byte[] { (byte)(value ? 1 : 0) };
			}
		}

		// - private class UIntConverter

		private class UIntConverter : IValueConverter<uint>
		{
			private static readonly UIntConverter instance = new UIntConverter();

			public static UIntConverter Instance => instance;

			public uint FromBytes(byte[] data)
			{
				// Needs at least four bytes or BitConverter throws; bytes after the fourth are
				// ignored.
				uint value = BitConverter.ToUInt32(data, startIndex: 0);
				return EndianConverter.ToNetworkOrder(value);
			}

			public byte[] ToBytes(uint value)
			{
				return BitConverter.GetBytes(EndianConverter.ToBigEndian(value));
			}
		}

		// - private class UShortConverter

		private class UShortConverter : IValueConverter<ushort>
		{
			private static readonly UShortConverter instance = new UShortConverter();

			public static UShortConverter Instance => instance;

			public ushort FromBytes(byte[] data)
			{
				// Needs at least two bytes or BitConverter throws.
				ushort value = BitConverter.ToUInt16(data, startIndex: 0);
				return EndianConverter.ToNetworkOrder(value);
			}

			public byte[] ToBytes(ushort value)
			{
				return BitConverter.GetBytes(EndianConverter.ToBigEndian(value));
			}
		}

		// - private class GuidConverter

		private class GuidConverter : IValueConverter<Guid>
		{
			private static readonly GuidConverter instance = new GuidConverter();
			private static readonly Encoding encoding = Encoding.UTF8;

			public static GuidConverter Instance => instance;

			public Guid FromBytes(byte[] data)
			{
				// Guids are kept as UTF-8 text from Guid.ToString, so Guid.Parse throws
				// FormatException if the stored bytes are not GUID text.
				string value = encoding.GetString(data);
				return Guid.Parse(value);
			}

			public byte[] ToBytes(Guid value)
			{
				string text = value.ToString();
				return encoding.GetBytes(text);
			}
		}
	}
}
