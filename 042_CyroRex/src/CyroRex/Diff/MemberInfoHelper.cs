/*
 * Builds fast member readers. The ref getter returns a field's address, and the typed property
 * getter binds the get accessor directly. The two object-typed getters emit IL that reads a field
 * or calls a getter and boxes value types; MemberInfoExtensions caches these and casts their
 * results.
 */
using System.Reflection;
using System.Reflection.Emit;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Diff;

internal static class MemberInfoHelper
{
    /// <summary>
    /// Returns a managed reference to the field, so the caller can read or assign it in place.
    /// </summary>
    internal delegate ref TValue RefGetter<TSource, TValue>(TSource obj);

    /// <summary>
    ///     Creates ref getter for the <see cref="FieldInfo" />.
    /// </summary>
    /// <typeparam name="TSource">The member instance type.</typeparam>
    /// <typeparam name="TValue">The destination member type.</typeparam>
    /// <param name="self">The member info.</param>
    /// <returns>The member getter.</returns>
    internal static RefGetter<TSource, TValue> CreateRefGetter<TSource, TValue>(FieldInfo self)
    {
        Guard.IsNotNull(self, nameof(self));

        var containerClrType = typeof(TSource);
        var valueType = typeof(TValue);

        // Both types must match exactly, so a field inherited from a base class of TSource is
        // rejected.
        if (self.DeclaringType != typeof(TSource) || self.FieldType != typeof(TValue))
            throw new ArgumentException("Field type mismatch.");

        // The owner type plus the final true let the emitted IL reach private fields of TSource.
        var getterMethod = new DynamicMethod($"__refget_{containerClrType.Name}_fi_{self.Name}", valueType, new[] {containerClrType}, containerClrType, true);
        // can't call internal Reflection.Emit API in medium trust
        // need to call getterMethod.m_returnType = typeof(ReturnType).MakeByRefType() directly
        var m_returnTypeField = getterMethod.GetType().GetField("m_returnType", BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
        // The method is declared with a plain TValue return and then switched to TValue by
        // reference, so returning the ldflda address matches RefGetter's ref return.
        m_returnTypeField.SetValue(getterMethod, valueType.MakeByRefType());
        var il = getterMethod.GetILGenerator();

        il.Emit(OpCodes.Ldarg_0);
        // Loads the field's address on the instance in argument 0, not its value.
        il.Emit(OpCodes.Ldflda, self);
        il.Emit(OpCodes.Ret);

        return (RefGetter<TSource, TValue>) getterMethod.CreateDelegate(typeof(RefGetter<TSource, TValue>));
    }
        
    /// <summary>
    ///     Creates strong typed getter for the <see cref="PropertyInfo" />.
    /// </summary>
    /// <typeparam name="TSource">The source member type.</typeparam>
    /// <typeparam name="TValue">The destination member type.</typeparam>
    /// <param name="self">The member info.</param>
    /// <returns>The member getter.</returns>
    /// <exception cref="InvalidOperationException">Thrown when property public accessor is missing.</exception>
    public static Func<TSource, TValue> CreateGetter<TSource, TValue>(PropertyInfo self)
    {
        Guard.IsNotNull(self, nameof(self));

        // Unlike the field version, a property declared on a base class of TSource passes; a null
        // declaring type skips this check.
        if (self.DeclaringType?.IsAssignableFrom(typeof(TSource)) == false || self.PropertyType != typeof(TValue))
            throw new ArgumentException("Property type mismatch.");
            
        var getter = self.GetMethod;
        if (getter == null)
            throw new InvalidOperationException($"Property '{self.Name}' of '{self.DeclaringType}' does not have public getter.");

        // Open instance binding: the Func argument becomes the instance the getter runs on.
        return (Func<TSource, TValue>) getter.CreateDelegate(typeof(Func<TSource, TValue>));
    }

        
    /// <summary>
    /// Argument 0 is the instance as object; skipping visibility lets private fields be read, and
    /// static fields ignore the argument.
    /// </summary>
    internal static Func<object, object> CreateGetter(FieldInfo field)
    {
        var objType = typeof(object);
        var dynamicMethod = new DynamicMethod(field.ReflectedType!.FullName + ".get_" + field.Name, objType, new[]
        {
            objType
        }, true);
        var ilGenerator = dynamicMethod.GetILGenerator();
        if (field.IsStatic)
        {
            ilGenerator.Emit(OpCodes.Ldsfld, field);
        }
        else
        {
            ilGenerator.Emit(OpCodes.Ldarg_0);
            ilGenerator.Emit(OpCodes.Ldfld, field);
        }

        // The delegate returns object, so value types are boxed; e.g. an int field holding 3
        // yields a boxed 3.
        if (field.FieldType.IsValueType)
        {
            ilGenerator.Emit(OpCodes.Box, field.FieldType);
        }

        ilGenerator.Emit(OpCodes.Ret);
        return (Func<object, object>)dynamicMethod.CreateDelegate(typeof(Func<object, object>));
    }
        
    internal static Func<object, object> CreateGetter(PropertyInfo pi)
    {
        var name = "__get_" + pi.DeclaringType!.Name + "_pi_" + pi.Name;
            
        var objType = typeof(object);
        var getterMethod = new DynamicMethod(name, objType, new[] {objType},
            Assembly.GetExecutingAssembly().ManifestModule);
            
        var il = getterMethod.GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        // Callvirt dispatches to overrides on the runtime type; GetGetMethod() finds only a public
        // accessor.
        il.EmitCall(OpCodes.Callvirt, pi.GetGetMethod(), null);

        if (pi.PropertyType.IsValueType)
            il.Emit(OpCodes.Box, pi.PropertyType);

        il.Emit(OpCodes.Ret);
        return (Func<object, object>) getterMethod.CreateDelegate(typeof(Func<object, object>));
    }
}
