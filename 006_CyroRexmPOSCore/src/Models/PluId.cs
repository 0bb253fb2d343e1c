/*
 * Identifies a PLU by its code together with its stock name, as an immutable value with field-wise
 * equality and hashing. The constructor rejects a null or empty stock name. The Create methods
 * read the pair from a Plu or a TicketItemPlu, throwing on a null argument.
 */
using System;
using System.Runtime.CompilerServices;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Models
{
    public struct PluId : IEquatable<PluId>
    {
		#region Public Properties

		public int Code { get; }

		public string StockName { get; }

		#endregion

		#region Public Methods

		public override bool Equals(object obj)
		{
			if (!(obj is PluId))
				return false;

			return Equals((PluId)obj);
		}

		public bool Equals(PluId other)
		{
			if (object.ReferenceEquals(this, other))
				return true;

			// Two ids are equal only when both code and stock name match, with the stock name
			// compared ordinally and case-sensitively.
			return Code == other.Code &&
			StockName == other.StockName;
		}

		public override int GetHashCode()
		{
			// Mixes the code and then the stock name with multiply-and-xor steps in the FNV style.
			var codeHashCode = unchecked((int)2166136261 * 16777619);
			codeHashCode = (codeHashCode ^ Code.GetHashCode()) * 16777619;

			// A null stock name, possible only in a default PluId, makes the lifted xor null, so
			// the hash becomes 0.
			return (codeHashCode ^ StockName?.GetHashCode()).GetValueOrDefault();
		}

		public static bool operator ==(PluId a, PluId b)
		{
			if (object.ReferenceEquals(a, null))
				return object.ReferenceEquals(b, null);

			return a.Equals(b);
		}

		public static bool operator !=(PluId a, PluId b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			// Example: code 12 in stock Bar prints as 12, Bar.
			return $"{Code}, {StockName}";
		}

		/// <summary>
		/// Creates new instance of PluId from <see cref="Plu"/>.
		/// </summary>
		public static PluId Create(Plu plu)
		{
			if (plu == null)
				throw new ArgumentNullException(nameof(plu));

			return new PluId(plu.Code, plu.StockName);
		}

		/// <summary>
		/// Creates new instance of PluId from <see cref="TicketItemPlu"/>.
		/// </summary>
		public static PluId Create(TicketItemPlu ticketItemPlu)
		{
			if (ticketItemPlu == null)
				throw new ArgumentNullException(nameof(ticketItemPlu));

			return new PluId(ticketItemPlu.Code, ticketItemPlu.StockName);
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Creates new instance of PluId.
		/// </summary>
		/// <param name="code">Code of PLU.</param>
		/// <param name="stockName">Name of stock which PLU belongs too.</param>
		public PluId(int code, string stockName)
		{
			if (string.IsNullOrEmpty(stockName))
				throw new ArgumentException(ValidationMessages.NotEmpty, nameof(stockName));

			this.Code = code;
			this.StockName = stockName;
		}

		#endregion
	}
}
