// ReSharper disable once CheckNamespace
namespace WellaLio;

public interface IType
{
    static IType<T> Class<T>()
        where T : class
    {
        // Forwards to TypeExtensions.Class.
        return TypeExtensions.Class<T>();
    }
}

public interface IType<out T> : IType
{
    /// <summary>
    /// As a default interface implementation, every IType&lt;T&gt; reports typeof(T) unless it
    /// provides its own ToType.
    /// </summary>
    Type ToType()
    {
        return typeof(T);
    }
}

public static partial class TypeExtensions
{
    public static IClass<T> Class<T>()
        where T : class
    {
	    return default(ClassTypeConstraint<T>);
    }
}
