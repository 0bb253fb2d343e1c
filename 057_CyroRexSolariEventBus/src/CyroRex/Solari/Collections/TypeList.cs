using CyroRex.Solari.Reflection.Helpers;

namespace CyroRex.Solari.Collections;

/// <summary>
/// A list of types.
/// </summary>
public interface ITypeList : IList<Type>
{
}

/// <summary>
/// A list of types that, when given a base type, takes only types assignable to it (an open
/// generic base, e.g. IEventHandler&lt;&gt;, matches any of its constructions).
/// </summary>
public class TypeList : List<Type>, ITypeList
{
    public TypeList()
    {
    }

    public TypeList(Type baseType)
    {
        BaseType = baseType ?? throw new ArgumentNullException(nameof(baseType));
    }

    public Type? BaseType { get; }

    public new void Add(Type item)
    {
        CheckType(item);
        base.Add(item);
    }

    public new void Insert(int index, Type item)
    {
        CheckType(item);
        base.Insert(index, item);
    }

    void ICollection<Type>.Add(Type item) => Add(item);

    void IList<Type>.Insert(int index, Type item) => Insert(index, item);

    Type IList<Type>.this[int index]
    {
        get => this[index];
        set
        {
            CheckType(value);
            this[index] = value;
        }
    }

    private void CheckType(Type item)
    {
        if (item == null) throw new ArgumentNullException(nameof(item));

        if (BaseType != null && !(BaseType.IsGenericTypeDefinition
                ? ReflectionHelper.IsAssignableToOpenGenericType(item, BaseType)
                : BaseType.IsAssignableFrom(item)))
        {
            throw new ArgumentException($"Given type ({item.AssemblyQualifiedName}) should be instance of {BaseType.AssemblyQualifiedName}.", nameof(item));
        }
    }
}
