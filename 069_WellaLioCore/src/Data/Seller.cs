namespace WellaLio.Core.Data {
	using System;
	using Adapters;

	/// <summary>
	/// Represents <see cref="Seller"/> identity
	/// </summary>
	public sealed class Seller : IDeepCloneable<Seller>, IDeepCloneable, IComparable<Seller>, IComparable {
		/// <summary>
		/// <see cref="SellerId"/> value
		/// </summary>
		public SellerId Id => id;

		/// <summary>
		/// <see cref="SellerIdType"/> value
		/// </summary>
		public SellerIdType Type => type;

		/// <summary>
		/// Initializes a new instance of <see cref="Seller"/>
		/// </summary>
		/// <param name="dic">DIC identifier</param>
		/// <exception cref="ArgumentNullException"><paramref name="dic"/> is <c>null</c></exception>
		/// <exception cref="ArgumentException"><paramref name="dic"/> is not a valid DIC identifier</exception>
		public Seller(TaxNumber dic) : this(new SellerId((string)dic), SellerIdType.DIC) {
			// The chained constructor runs before this body, so the cast and validity check there
			// see the argument first; this check fires only if that path lets null through.
			if (dic == null) throw new ArgumentNullException(nameof(dic));
		}

		/// <summary>
		/// Initializes a new instance of <see cref="Seller"/>
		/// </summary>
		/// <param name="icDph">ICDPH identifier</param>
		/// <exception cref="ArgumentNullException"><paramref name="icDph"/> is <c>null</c></exception>
		/// <exception cref="ArgumentException"><paramref name="icDph"/> is not a valid ICDPH identifier</exception>
		public Seller(VatNumber icDph) : this(new SellerId((string)icDph), SellerIdType.ICDPH) {
			// As with the DIC constructor, this null check runs after the chained constructor has
			// already used the value.
			if (icDph == null) throw new ArgumentNullException(nameof(icDph));
		}

		/// <summary>
		/// Initializes a new instance of <see cref="Seller"/>
		/// </summary>
		/// <param name="seller">The object to copy from</param>
		/// <exception cref="ArgumentNullException"><paramref name="seller"/> is <c>null</c></exception>
		public Seller(Seller seller) {
			if (seller == null) throw new ArgumentNullException(nameof(seller));
			// The copy deep-clones the id so the new seller shares no mutable identity object with
			// the source; type is copied without revalidation.
			this.id = seller.Id?.DeepClone();
			this.type = seller.Type;
		}

		/// <summary>
		/// Initializes a new instance of <see cref="Seller"/>
		/// </summary>
		/// <param name="id">A <see cref="SellerId"/> to give identity for specified <paramref name="type"/></param>
		/// <param name="type">An identity of a seller.</param>
		/// <exception cref="ArgumentNullException"><paramref name="id"/> is <c>null</c></exception>
		/// <exception cref="ArgumentException"><paramref name="id"/> is is not <em>valid</em> when identifying <paramref name="id"/> as <paramref name="type"/> or not built-in identifer</exception>
		public Seller(SellerId id, SellerIdType type) {
			this.id = id ?? throw new ArgumentNullException(nameof(id));
			// Any type other than DIC or ICDPH leaves isValid false and is rejected, so only these
			// two identifier kinds are accepted.
			bool isValid = false;
			switch (type) {
				case SellerIdType.DIC: {
					isValid = TaxNumber.IsValid((string)id);
					break;
				}

				case SellerIdType.ICDPH: {
					isValid = VatNumber.IsValid((string)id);
					break;
				}
			}

			if (!isValid) {
				throw new ArgumentException(message: "Id " + id + " cannot identify " + type.ToString(), paramName: nameof(id));
			}

			this.type = type;
		}

		/// <inheritdoc/>
		public override int GetHashCode() {
			return new HashCodeBuilder(
				Id,
				Type
			).ToHashCode();
		}

		/// <inheritdoc/>
		public override bool Equals(object obj) => Equals(obj as Seller);

		/// <inheritdoc cref="IEquatable{Seller}.Equals(Seller)"/>
		public bool Equals(Seller other) => Equals(this, other);

		/// <inheritdoc cref="IEquatable{Seller}.Equals(Seller)"/>
		public static bool Equals(Seller x, Seller y) {
			if (ReferenceEquals(x, y)) return true;
			if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) return false;
			// Identity is compared by id and type together; the same number under a different type
			// is a different seller.
			return x.Id == y.Id && x.Type == y.Type;
		}

		/// <inheritdoc cref="IEquatable{Seller}.Equals(Seller)"/>
		public static bool operator ==(Seller x, Seller y) {
			return Equals(x, y);
		}

		/// <inheritdoc cref="IEquatable{Seller}.Equals(Seller)"/>
		public static bool operator !=(Seller x, Seller y) {
			return !Equals(x, y);
		}

		/// <inheritdoc/>
		public Seller DeepClone() => new Seller(this);

		/// <inheritdoc/>
		object IDeepCloneable.DeepClone() => DeepClone();

		/// <inheritdoc/>
		/// <exception cref="ArgumentException"><paramref name="obj"/> is not <see cref="Seller"/></exception>
		public int CompareTo(object obj) {
			// Comparing against a non-Seller, including null, throws instead of sorting it.
			if (obj is Seller x) {
				return CompareTo(x);
			}

			throw new ArgumentException("Argument should be " + nameof(Seller), nameof(obj));
		}

		/// <inheritdoc/>
		/// <exception cref="ArgumentNullException"><paramref name="other"/> is <c>null</c></exception>
		public int CompareTo(Seller other) {
			if (other == null) throw new ArgumentNullException(nameof(other));

			// Ordering is by id first, then by type, so sellers with equal numbers group together.
			int result = Id.CompareTo(other.Id);
			if (result != 0) return result;

			result = Type.CompareTo(other.Type);
			return result;
		}

		private readonly SellerId id;
		private readonly SellerIdType type;
	}
}
