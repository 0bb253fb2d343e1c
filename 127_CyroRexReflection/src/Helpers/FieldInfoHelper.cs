/*
 * Emits small DynamicMethods that read or write one field directly in IL and wraps them as Func or
 * Action delegates. Static fields use the static load and store opcodes and ignore the instance
 * argument. Instance fields push argument 0 as the target first.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace CyroRex.Reflection.Helpers;

public static class FieldInfoHelper
{
    public static Func<S, T> CreateGetter<S, T>(FieldInfo field)
    {
        var methodName = field.DeclaringType.FullName + ".get_" + field.Name;
        // The trailing true skips visibility checks, letting the IL reach private fields; the name
        // is only a label built from the declaring type and the field name.
        var method = new DynamicMethod(methodName, typeof(T), new[] { typeof(S) }, true);
        var generator = method.GetILGenerator();
        // For a static field the S argument stays in the signature but is never read, so callers
        // may pass null or default.
        if (field.IsStatic)
        {
            generator.Emit(OpCodes.Ldsfld, field);
        }
        else
        {
            generator.Emit(OpCodes.Ldarg_0);
            generator.Emit(OpCodes.Ldfld, field);
        }
        generator.Emit(OpCodes.Ret);
        return (Func<S, T>)method.CreateDelegate(typeof(Func<S, T>));
    }

    public static Action<S, T> CreateSetter<S, T>(FieldInfo field)
    {
        var methodName = field.DeclaringType.FullName + ".set_" + field.Name;
        // A void method taking (S target, T value).
        var method = new DynamicMethod(methodName, null, new[] { typeof(S), typeof(T) }, true);
        var generator = method.GetILGenerator();
        if (field.IsStatic)
        {
            // Static store: only the value argument is pushed before stsfld.
            generator.Emit(OpCodes.Ldarg_1);
            generator.Emit(OpCodes.Stsfld, field);
        }
        else
        {
            generator.Emit(OpCodes.Ldarg_0);
            generator.Emit(OpCodes.Ldarg_1);
            generator.Emit(OpCodes.Stfld, field);
        }
        generator.Emit(OpCodes.Ret);
        return (Action<S, T>)method.CreateDelegate(typeof(Action<S, T>));
    }
}
