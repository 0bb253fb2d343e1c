/*
 * Describes one member of a model type that a query should include, checked against the type by
 * reflection when it is created. Two options are equal when their model type and member name
 * match, and the hash is built from the same two values.
 */
namespace CyroRex.Data.Querying;

using System.Diagnostics;

using CyroRex.Reflection.Helpers;

using CyroRex.Data.Resources;


[DebuggerDisplay("{ModelType.Name}.{MemberName}")]
public class IncludeOption : IIncludeOption, IEquatable<IncludeOption>
{
    public IncludeOption(Type modelType, string memberName)
    {
        if (modelType == null) throw new ArgumentNullException(nameof(modelType));

        if (string.IsNullOrEmpty(memberName))
            throw new ArgumentException(Messages.ValueCanNotBeEmpty, nameof(memberName));

        // The member must exist when the instance is built, so every instance pairs its type with
        // a member that type had at construction.
        var memberFound = ReflectionHelper.HasMember(modelType, memberName, false);
        if (!memberFound)
        {
            var msg = $"Member '{memberName}' not found on type '{modelType}'.";
            throw new ArgumentException(msg, nameof(memberName));
        }


        ModelType = modelType;
        MemberName = memberName;
    }


    public Type ModelType { get; }
    public string MemberName { get; }


    /// <summary>
    /// Any other IIncludeOption implementation is compared by the same two values, so equality is
    /// not limited to this class.
    /// </summary>
    public override bool Equals(object? obj)
        => ( obj is IncludeOption opt )
            ? Equals(opt)
            : Equals(obj as IIncludeOption);


    private bool Equals(IIncludeOption? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return other != null
            && this.ModelType == other.ModelType
            && this.MemberName == other.MemberName;
    }


    public bool Equals(IncludeOption? other) => Equals((IIncludeOption?)other);


    /// <summary>
    /// Reference equality covers the case where both are null; if only one is null the result is
    /// false, otherwise Equals decides.
    /// </summary>
    public static bool operator ==(IncludeOption? item1, IncludeOption? item2) =>
        ReferenceEquals(item1, item2)
            ? true
            : ( ( item1 is null ) || ( item2 is null ) ) ? false : item1.Equals(item2);


    public static bool operator !=(IncludeOption? item1, IncludeOption? item2) => !( item1 == item2 );


    public override int GetHashCode()
    {
        // FNV-style combining: start from the offset basis, then for each field multiply by the
        // prime and XOR in that field's hash.
        int hash = unchecked((int)2166136261);
        hash = (hash * 16777619) ^ (ModelType?.GetHashCode() ?? 0);
        hash = (hash * 16777619) ^ (MemberName?.GetHashCode() ?? 0);
        return hash;
    }


    //IEquatable<IIncludeOption> implementation:

    bool IEquatable<IIncludeOption>.Equals(IIncludeOption? other) => Equals(other);
}
