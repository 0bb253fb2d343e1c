// ReSharper disable once CheckNamespace
namespace WellaLio;

/// <summary>
/// A type token for a class, so a generic method can take a type argument as a value
/// (<c>TypeExtensions.Class&lt;ExposeOptionsValidator&gt;()</c>).
/// </summary>
public interface IClass<out T> : IType<T>
    where T : class
{
}

public readonly struct ClassTypeConstraint<T> : IClass<T>
    where T : class
{
}
