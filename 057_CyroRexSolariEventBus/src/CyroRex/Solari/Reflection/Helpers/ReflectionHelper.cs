namespace CyroRex.Solari.Reflection.Helpers;

/// <summary>
/// Finds the constructions of an open generic type (e.g. IEventHandler&lt;&gt;) that a type
/// implements or derives from.
/// </summary>
public static class ReflectionHelper
{
    public static bool IsAssignableToOpenGenericType(Type givenType, Type genericType)
        => ImplementsOpenGenericType(givenType, genericType).Count > 0;

    public static IReadOnlyList<GenericTypeInfo> ImplementsOpenGenericType(Type givenType, Type genericType)
    {
        if (givenType == null) throw new ArgumentNullException(nameof(givenType));
        if (genericType == null) throw new ArgumentNullException(nameof(genericType));

        var candidates = genericType.IsInterface
            ? givenType.GetInterfaces().Append(givenType)
            : GetBaseTypes(givenType);

        return candidates
            .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == genericType)
            .Distinct()
            .Select(i => new GenericTypeInfo(i, i.GetGenericArguments()))
            .ToList();
    }

    private static IEnumerable<Type> GetBaseTypes(Type type)
    {
        for (var current = type; current != null; current = current.BaseType)
        {
            yield return current;
        }
    }

    /// <summary>
    /// One construction of the open generic type, with its type arguments.
    /// </summary>
    public sealed class GenericTypeInfo
    {
        public GenericTypeInfo(Type genericType, Type[] genericTypeArguments)
        {
            GenericType = genericType;
            GenericTypeArguments = genericTypeArguments;
        }

        public Type GenericType { get; }

        public Type[] GenericTypeArguments { get; }
    }
}

/// <summary>
/// Type helpers.
/// </summary>
public static class TypeHelper
{
    /// <summary>
    /// True for null and for the default of the value's own type (0, Guid.Empty, ...).
    /// </summary>
    public static bool IsDefaultValue(object? value)
    {
        if (value == null)
        {
            return true;
        }

        var type = value.GetType();
        return type.IsValueType && value.Equals(Activator.CreateInstance(type));
    }
}
