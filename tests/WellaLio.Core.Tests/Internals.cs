using System.Reflection;

namespace WellaLio.Core.Tests;

/// <summary>
/// Reaches the core's internal types by name: the core is built without generated assembly attributes,
/// so its InternalsVisibleTo item emits nothing.
/// </summary>
internal static class Internals
{
    /// <summary>
    /// NonPublic is included so that internal constructors, methods and setters are found too.
    /// </summary>
    private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    /// <summary>
    /// throwOnError makes a misspelled type name fail at once instead of returning null.
    /// </summary>
    internal static Type Type(string name) => typeof(WellaLio.Core.Data.ReceiptRegistrationRequestReceipt).Assembly.GetType(name, throwOnError: true)!;

    internal static object New(string typeName, params object?[] args) => New(Type(typeName), args);

    internal static object New(Type type, params object?[] args) => Activator.CreateInstance(type, All, null, args, null)!;

    internal static object? Call(object target, string method, params object?[] args) => Invoke(target.GetType(), target, method, args);

    internal static object? CallStatic(string typeName, string method, params object?[] args) => Invoke(Type(typeName), null, method, args);

    private static object? Invoke(Type type, object? target, string method, object?[] args)
    {
        // A null argument matches any parameter, so several overloads can qualify.
        var candidates = type.GetMethods(All).Where(m => m.Name == method && m.GetParameters().Length == args.Length
            && m.GetParameters().Zip(args).All(p => p.Second is null || p.First.ParameterType.IsInstanceOfType(p.Second)));
        // Overloads that all accept the arguments: the one taking exactly their types.
        var found = candidates.Count() == 1 ? candidates.Single()
            : candidates.Single(m => m.GetParameters().Zip(args).All(p => p.Second is null || p.First.ParameterType == p.Second.GetType()));
        // Single throws when no overload, or more than one, takes exactly the argument types.
        try
        {
            return found.Invoke(target, args);
        }
        catch (TargetInvocationException ex) when (ex.InnerException is not null)
        {
            // The inner exception is rethrown with its own stack, so Assert.Throws sees the real
            // exception type. The throw after it only satisfies the compiler.
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(ex.InnerException);
            throw;
        }
    }

    internal static async Task<object?> CallAsync(object target, string method, params object?[] args)
    {
        // The method must return a Task. Any other result makes the cast throw.
        var task = (Task)Call(target, method, args)!;
        await task;
        // The result type is unknown here, so Result is read by reflection. The value is null when
        // the task type has no Result.
        return task.GetType().GetProperty("Result")?.GetValue(task);
    }

    /// <summary>
    /// Setters that are not public are reached too.
    /// </summary>
    internal static void Set(object target, string property, object? value) => target.GetType().GetProperty(property, All)!.SetValue(target, value);
}
