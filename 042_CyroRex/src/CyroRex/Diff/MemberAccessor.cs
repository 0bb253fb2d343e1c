using System.Diagnostics;
using System.Reflection;

namespace CyroRex.Diff;

/// <summary>
/// Provides expression-free, high performance alternative for member accessors
/// </summary>
[DebuggerDisplay("{MemberInfo}")]
internal abstract class MemberAccessor
{
    /// <summary>
    /// Returns the <see cref="Type"/> of the member that this <see cref="MemberAccessor"/> represents.
    /// </summary>
    public abstract Type ValueType { get; }

    /// <summary>
    /// Gets a value indicating whether this <see cref="MemberAccessor"/> provides get operations.
    /// </summary>
    public abstract bool IsReadable { get; }

    /// <summary>
    /// Gets a value indicating whether this <see cref="MemberAccessor"/> provides set operations.
    /// </summary>
    public abstract bool IsWritable { get; }

    /// <summary>
    /// Creates <see cref="Func{T,TResult}"/> getter for this member
    /// </summary>
    /// <typeparam name="TSource">The source member type</typeparam>
    /// <typeparam name="TValue">The destination member type</typeparam>
    /// <returns>member getter</returns>
    internal abstract Func<TSource, TValue> CreateGetter<TSource, TValue>();

    /// <summary>
    /// Initializes a new instance of the <see cref="MemberAccessor"/> class.
    /// </summary>
    /// <param name="memberInfo">The member info.</param>
    internal MemberAccessor(MemberInfo memberInfo)
    {
        // The member info is kept as given. Name and DeclaringType both read from it.
        MemberInfo = memberInfo;
    }

    /// <summary>
    /// Gets the name of the member that this <see cref="MemberAccessor"/> represents.
    /// </summary>
    public string Name => MemberInfo.Name;

    /// <summary>
    /// Returns the <see cref="Type"/> that declared the member that this <see cref="MemberAccessor"/> represents.
    /// </summary>
    public Type DeclaringType => MemberInfo.DeclaringType;

    /// <summary>
    /// <see cref="MemberInfo"/> that this <see cref="MemberAccessor"/> represents.
    /// </summary>
    public MemberInfo MemberInfo { get; }
    
    /// <summary>
    /// Creates a new instance of the <see cref="MemberAccessor"/> for <see cref="PropertyInfo"/> or <see cref="FieldInfo" /> type.
    /// </summary>
    /// <param name="memberInfo">The member info.</param>
    /// <exception cref="ArgumentException">Property or field member expected.</exception>
    public static MemberAccessor From(MemberInfo memberInfo)
    {
        // Properties are checked before fields. These are the only two member kinds an accessor
        // can be built for.
        if (memberInfo is PropertyInfo propertyInfo)
        {
            return new PropertyAccessor(propertyInfo);
        }

        if (memberInfo is FieldInfo fieldInfo)
        {
            return new FieldAccessor(fieldInfo);
        }

        // Methods, events, constructors and other member kinds are rejected here, so a member
        // expression must name a property or a field.
        throw new ArgumentException("Property or field member expected.");
    }
}
