using System;
using WellaLio.Core.Data;

namespace WellaLio
{
    /// <summary>
    /// Predstavuje zákazníka, ktorý je identifikovaný číslom <see cref="ICO"/> alebo <see cref="DIC"/> alebo <see cref="ICDPH"/>.
    /// </summary>
    public sealed class Customer : IEquatable<Customer>
    {
        /// <summary>
        /// Hodnota zákazníka.
        /// </summary>
        private readonly CustomerId __id;

        /// <summary>
        /// Typ zákazníka.
        /// </summary>
        private readonly CustomerIdType __type;

        /// <summary>
        /// Umožňuje inicializovať novú inštanciu triedy <see cref="Customer"/> zo zadanej inštancie.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// Predaný argument <paramref name="customer"/> je <see langword="null"/>.
        /// </exception>
        public Customer(Customer customer)
        {
            if (customer == null)
                throw new ArgumentNullException("customer");

            // Copies the identifier through the CustomerId copy constructor, so the clone gets its
            // own CustomerId object, which shares the same immutable string. The type is taken
            // over as it is, because the source already passed validation when it was built.
            __id = new(customer.Id);
            __type = customer.Type;
        }

        /// <summary>
        /// Umožňuje inicializovať novú inštanciu triedy <see cref="Customer"/> z predaného DIČ zákazníka.
        /// </summary>
        /// <param name="dic">Hodnota DIČ zákazníka.</param> 
        /// <exception cref="ArgumentNullException">
        /// Predaný argument <paramref name="dic"/> je <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Predaný argument <paramref name="dic"/> nie je validná hodnota DIČ zákazníka.
        /// </exception>
        /// <seealso cref="DIC.IsValid(string?)"/>
        public Customer(DIC dic)
            : this(new CustomerId(dic!), CustomerIdType.DIC)
        {
            // nič
        }

        /// <summary>
        /// Umožňuje inicializovať novú inštanciu triedy <see cref="Customer"/> z predaného IČDPH zákazníka.
        /// </summary>
        /// <param name="icDph">Hodnota IČDPH zákazníka.</param> 
        /// <exception cref="ArgumentNullException">
        /// Predaný argument <paramref name="icDph"/> je <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Predaný argument <paramref name="icDph"/> nie je validná hodnota IČDPH zákazníka.
        /// </exception>
        /// <seealso cref="ICDPH.IsValid(string?)"/>
        public Customer(ICDPH icDph)
            : this(new CustomerId(icDph!), CustomerIdType.ICDPH)
        {
            // nič
        }

        /// <summary>
        /// Umožňuje inicializovať novú inštanciu triedy <see cref="Customer"/> z predaného IČO zákazníka.
        /// </summary>
        /// <param name="ico">Hodnota IČO zákazníka.</param> 
        /// <exception cref="ArgumentNullException">
        /// Predaný argument <paramref name="ico"/> je <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Predaný argument <paramref name="ico"/> nie je validná hodnota IČO zákazníka.
        /// </exception>
        /// <seealso cref="ICO.IsValid(string?)"/>
        public Customer(ICO ico)
            : this(new CustomerId(ico!), CustomerIdType.ICO)
        {
            // nič
        }

        /// <summary>
        /// Umožňuje inicializovať novú inštanciu triedy <see cref="Customer"/> z predaného identifikátora zákazníka.
        /// </summary>
        /// <param name="id">Hodnota identifikátora zákazníka.</param> 
        /// <exception cref="ArgumentNullException">
        /// Predaný argument <paramref name="id"/> je <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Predaný argument <paramref name="id"/> nie je validná hodnota identifikátora zákazníka.
        /// </exception>
        /// <seealso cref="CustomerId"/>
        public Customer(string id)
            : this(new CustomerId(id), CustomerIdType.Other)
        {
            // nič
        }

        /// <summary>
        /// Umožňuje inicializovať novú inštanciu triedy <see cref="Customer"/> z predaného 
        /// identifikátora a typu zákazníka.
        /// </summary>
        /// <param name="id">Hodnota identifikátora zákazníka.</param> 
        /// <param name="type">Typ zákazníka.</param> 
        /// <exception cref="ArgumentNullException">
        /// Predaný argument <paramref name="id"/> je <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Predaný argument <paramref name="id"/> nie je validná hodnota identifikátora zákazníka.
        /// </exception>
        /// <seealso cref="CustomerId"/>
        public Customer(CustomerId id, CustomerIdType type)
        {
            // The null check has to come first: DIC.IsValid, ICDPH.IsValid and ICO.IsValid are
            // given the id through its implicit string conversion, and a null id would turn into a
            // null string.
            __id = id ?? throw new ArgumentNullException("id");

            // Starts as false, so any CustomerIdType value outside the four named cases (for
            // example a cast integer) fails validation instead of being accepted.
            bool valid = false;
            switch (type)
            {
                case CustomerIdType.DIC:
                    // The id has already passed CustomerId's generic 1 to 50 length check. Here it
                    // must also match the format of the chosen type, so a value that is valid as
                    // Other can still be rejected as DIC.
                    valid = DIC.IsValid(id);
                    break;

                case CustomerIdType.ICDPH:
                    valid = ICDPH.IsValid(id);
                    break;

                case CustomerIdType.ICO:
                    valid = ICO.IsValid(id);
                    break;

                case CustomerIdType.Other:
                    // Other accepts any value that CustomerId itself accepts; no extra format is
                    // enforced for this type.
                    valid = true;
                    break;
            }

            // The exception names the parameter "id" whatever the type is, so callers cannot tell
            // from it whether the length or the type format failed.
            if (!valid) throw new ArgumentException("Hodnota nie je validná.", "id");

            // Assigned only after validation. Because the constructor throws before this point, no
            // Customer ever exists with an id that fails its type's check.
            __type = type;
        }

        /// <summary>
        /// Vráti hodnotu zákazníka.
        /// </summary>
        public CustomerId Id
        {
            get
            {
                return __id;
            }
        }

        /// <summary>
        /// Vráti typ zákazníka.
        /// </summary>
        public CustomerIdType Type
        {
            get
            {
                return __type;
            }
        }

        /// <summary>
        /// Predstavuje funkciu, ktorá vytvorí hash kód z objektu <see cref="Customer"/>.
        /// </summary>
        /// <returns>
        /// Returns Hash kód objektu <see cref="Customer"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // This is the FNV offset basis multiplied by the FNV prime. unchecked lets the 32-bit
            // overflow wrap around instead of throwing.
            int basis = unchecked((int)2166136261 * 16777619);
            // It mixes the Id hash and the Type hash, so the same text stored as ICO and as DIC
            // gives different hashes, matching Equals, which compares both. The Id hash ignores
            // case, just like CustomerId equality. The null-coalescing fallback to 0 only matters
            // if Id is null, and the constructors never allow that.
            return (Id?.GetHashCode() ^ basis ?? default) * 16777619 ^ Type.GetHashCode();
        }

        /// <summary>
        /// Predstavuje predikát, ktorý umožňuje určiť či sú objekty rovnaké.
        /// </summary>
        /// <param name="obj">
        /// Zadaná inštancia objektu na porovnanie s aktuálnou inštanciou.
        /// </param>
        /// <returns>
        /// Ak sú oba objekty rovnaké, tak vráti hodnotu <see langword="true"/>,
        /// inak vráti hodnotu <see langword="false"/>.
        /// </returns>
        public override bool Equals(object? obj)
        {
            // A non-Customer obj becomes null through the as cast, so the static Equals returns
            // false for it.
            return Equals(this, obj as Customer);
        }

        /// <summary>
        /// Predstavuje predikát, ktorý umožňuje určiť, či je aktuálna inštancia objektu <see cref="Customer"/>
        /// rovnaká ako zadaná inštancia objektu <see cref="Customer"/>.
        /// </summary>
        /// <param name="other">
        /// Zadaná inštancia objektu <see cref="Customer"/> na porovnanie s aktuálnou inštanciou.
        /// </param>
        /// <returns>
        /// Ak je aktuálna inštancia objektu <see cref="Customer"/> rovnaká ako zadaná inštancia objektu 
        /// <see cref="Customer"/>, tak sa vráti <see langword="true"/>,
        /// inak sa vráti hodnotu <see langword="false"/>.
        /// </returns>
        public bool Equals(Customer? other)
        {
            return Equals(this, other);
        }

        /// <summary>
        /// Predstavuje predikát, ktorý umožňuje určiť či sú objekty rovnaké.
        /// </summary>
        /// <param name="x">
        /// Zadaná inštancia objektu na porovnanie.
        /// </param>
        /// <param name="y">
        /// Zadaná inštancia objektu na porovnanie.
        /// </param>
        /// <returns>
        /// Ak sú oba objekty rovnaké, tak vráti hodnotu <see langword="true"/>,
        /// inak vráti hodnotu <see langword="false"/>.
        /// </returns>
        public static bool Equals(Customer? x, Customer? y)
        {
            // The reference check comes first, so that two nulls compare as equal and a value
            // compared with itself returns quickly.
            if (ReferenceEquals(x, y)) return true;
            if (x is null || y is null) return false;

            // The == here is CustomerId's overloaded operator, which compares ordinally and
            // ignores case. So "AB12" and "ab12" of the same type count as equal Customers.
            return x.Id == y.Id && x.Type == y.Type;
        }

        /// <summary>
        /// Predstavuje predikát, ktorý umožnuje určiť či sú dve inštancie objektu <see cref="Customer"/> 
        /// rovnaké.
        /// </summary>
        /// <param name="x">
        /// Zadaná inštancia objektu <see cref="Customer"/> na porovnanie.
        /// </param>
        /// <param name="y">
        /// Zadaná inštancia objektu <see cref="Customer"/> na porovnanie.
        /// </param>
        /// <returns>
        /// Ak sú obe inštancie rovnaké, tak vráti hodnotu <see langword="true"/>,
        /// inak vráti hodnotu <see langword="false"/>.
        /// </returns>
        public static bool operator ==(Customer? x, Customer? y)
        {
            return Equals(x, y);
        }

        /// <summary>
        /// Predstavuje predikát, ktorý umožnuje určiť či dve inštancie objektu <see cref="Customer"/> nie sú 
        /// rovnaké.
        /// </summary>
        /// <param name="x">
        /// Zadaná inštancia objektu <see cref="Customer"/> na porovnanie.
        /// </param>
        /// <param name="y">
        /// Zadaná inštancia objektu <see cref="Customer"/> na porovnanie.
        /// </param>
        /// <returns>
        /// Ak nie sú obe inštancie rovnaké, tak vráti hodnotu <see langword="true"/>,
        /// inak vráti hodnotu <see langword="false"/>.
        /// </returns>
        public static bool operator !=(Customer? x, Customer? y)
        {
            return !Equals(x, y);
        }

        /// <summary>
        /// Vytvorí kópiu inštancie objektu <see cref="Customer"/>.
        /// </summary>
        /// <returns>
        /// Nová inštancia objektu <see cref="Customer"/>.
        /// </returns>
        internal Customer Clone()
        {
            // Goes through the copy constructor, which does not validate again; it relies on the
            // source already having been valid.
            return new(this);
        }
    }
}
