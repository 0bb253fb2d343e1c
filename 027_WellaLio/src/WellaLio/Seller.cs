/*
 * Identifies a seller by an identifier value plus a type, either DIC or ICDPH. The validating
 * constructor checks the value against the parser for its type, and the DIC and ICDPH constructors
 * reach it by converting their argument to a string. The copy constructor, which DeepClone uses,
 * copies the id and type without revalidating them. Equality, hashing and ordering all combine Id
 * and Type: CompareTo orders by Id first and uses Type only to break ties.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio;

public sealed class Seller : IDeepCloneable<Seller>, IDeepCloneable, IComparable<Seller>, IComparable
{
    private readonly SellerId _id;
    private readonly SellerIdType _type;

    /// <summary>
    /// This null check runs only after the chained constructor has already converted dic to a
    /// string and validated it.
    /// </summary>
    public Seller(DistinguishedNameParts dic)
        : this(new SellerId((string)dic), SellerIdType.DIC)
    {
        if (dic is null)
            throw new ArgumentNullException(nameof(dic));
    }

    public Seller(ICDPH icDph)
        : this(new SellerId((string)icDph), SellerIdType.ICDPH)
    {
        if (icDph is null)
            throw new ArgumentNullException(nameof(icDph));
    }

    /// <summary>
    /// The stored id is a deep clone of the source's id, so the copy does not share the SellerId
    /// instance with the original.
    /// </summary>
    public Seller(Seller seller)
    {
        if (seller is null)
        {
            throw new ArgumentNullException(nameof(seller));
        }

        _id = seller.Id?.DeepClone();
        _type = seller.Type;
    }

    public Seller(SellerId id, SellerIdType type)
    {
        _id = id ?? throw new ArgumentNullException(nameof(id));

        bool isValid = false;

        // Any SellerIdType other than DIC or ICDPH leaves isValid false, so it throws just as a
        // failed check does.
        switch (type)
        {
            case SellerIdType.DIC:
                isValid = DistinguishedNameParts.IsValid((string)id);
                break;
            case SellerIdType.ICDPH:
                isValid = ICDPH.IsValid((string)id);
                break;
        }

        if (!isValid)
        {
            throw new ArgumentException("The type of seller indentifier is not correct for the given identifier value."
                                        , nameof(type));
        }

        _type = type;
    }

    public SellerId Id
    {
        get { return _id; }
    }

    public SellerIdType Type
    {
        get { return _type; }
    }

    public override int GetHashCode() => HashCode.Combine(Id, Type);

    public override bool Equals(object? obj) => Equals(obj as Seller);

    public bool Equals(Seller? other) => Equals(this, other);

    /// <summary>
    /// Two nulls are equal through the reference check, and a single null is never equal. Id is
    /// compared with SellerId's == operator.
    /// </summary>
    public static bool Equals(Seller? x, Seller? y)
    {
        if (ReferenceEquals(x, y))
            return true;
        if (x is null || y is null)
            return false;

        return x.Id == y.Id && x.Type == y.Type;
    }

    public static bool operator ==(Seller? x, Seller? y) => Equals(x, y);

    public static bool operator !=(Seller? x, Seller? y) => !Equals(x, y);

    public Seller DeepClone() => new(this);

    object IDeepCloneable.DeepClone() => DeepClone();

    /// <summary>
    /// A null obj is not a Seller, so it also throws ArgumentException here.
    /// </summary>
    public int CompareTo(object? obj)
    {
        if (obj is Seller seller)
            return CompareTo(seller);

        throw new ArgumentException("Object is not a Seller.");
    }

    /// <summary>
    /// A null other throws, instead of sorting first. For equal Ids, the result comes from
    /// comparing the enum Type values.
    /// </summary>
    public int CompareTo(Seller? other)
    {
        if (other is null)
            throw new ArgumentNullException(nameof(other));

        int result = Id.CompareTo(other.Id);
        if (result != 0)
            return result;

        result = Type.CompareTo(other.Type);
        return result;
    }
}
