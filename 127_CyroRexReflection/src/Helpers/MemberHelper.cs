/*
 * Creates and caches reflection accessors for properties, fields and indexer entries. Create*
 * methods build a fresh wrapper by closing a generic wrapper type over the member's declaring and
 * value types. Get* methods look up the member, plus the index value for indexers, in one shared
 * dictionary under a lock, and build through Create* only on a miss. Read-only wrappers are chosen
 * when a property has no set method or a field is readonly. The read-write Get* methods rebuild
 * and overwrite a cached entry that is a value accessor, and throw when no writable accessor comes
 * out.
 */
using CyroRex.Reflection.Extensions;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace CyroRex.Reflection.Helpers;

public static class MemberHelper
{
    /// <summary>
    /// Shared by every Get* method and always accessed inside lock (_cache); each key maps to
    /// whichever wrapper, read-only or read-write, was stored last for it.
    /// </summary>
    private static readonly IDictionary<MemberInfoContext, object> _cache;

    static MemberHelper()
    {
        // Without this comparer, two contexts for the same member would be distinct keys, since
        // MemberInfoContext keeps reference equality.
        _cache = new Dictionary<MemberInfoContext, object>(new MemberInfoContextComparer());
    }

    /// <summary>
    /// Routes through the MemberInfo overload, so this result and GetValueAccessor for the same
    /// property share one cache entry.
    /// </summary>
    public static IPropertyAccessor GetAccessor(PropertyInfo propertyInfo)
    {
        return (IPropertyAccessor)GetAccessor((MemberInfo)propertyInfo);
    }

    public static IFieldAccessor GetAccessor(FieldInfo fieldInfo)
    {
        return (IFieldAccessor)GetAccessor((MemberInfo)fieldInfo);
    }

    /// <summary>
    /// Indexer entries are cached per pair of property and index value; for example, the same
    /// indexer with 0 and with 1 gives two separate entries.
    /// </summary>
    public static IPropertyAccessor GetAccessor(PropertyInfo propertyInfo, object indexValue)
    {
        var context = new MemberInfoContext(propertyInfo, indexValue);

        IPropertyAccessor accessor = null;
        lock (_cache)
        {
            // A cached entry that is a value accessor is rebuilt and overwritten rather than
            // returned.
            if (!_cache.TryGetValue(context, out var val) || (val is IPropertyValueAccessor))
            {
                // CreateAccessor with an index builds an IndexerPropertyWrapper directly, without
                // first looking for a set method.
                accessor = CreateAccessor(propertyInfo, indexValue);

                // The throw expression runs before the assignment, so a null accessor never
                // reaches the cache.
                _cache[context] = accessor ?? throw new InvalidOperationException("Unable to create property accessor. Property does not have set method.");
            }
            else
            {
                accessor = (IPropertyAccessor)val;
            }
        }

        return accessor;
    }

    public static IPropertyValueAccessor GetValueAccessor(PropertyInfo propertyInfo)
    {
        return (IPropertyValueAccessor)GetValueAccessor((MemberInfo)propertyInfo);
    }

    public static IFieldValueAccessor GetValueAccessor(FieldInfo fieldInfo)
    {
        return (IFieldValueAccessor)GetValueAccessor((MemberInfo)fieldInfo);
    }

    /// <summary>
    /// On a miss, CreateAccessorInternal picks the read-only or read-write indexer wrapper
    /// depending on whether a set method exists; a hit is returned as cached.
    /// </summary>
    public static IPropertyValueAccessor GetValueAccessor(PropertyInfo propertyInfo, object indexValue)
    {
        var context = new MemberInfoContext(propertyInfo, indexValue);

        IPropertyValueAccessor accessor = null;
        lock (_cache)
        {
            if (!_cache.TryGetValue(context, out var val))
            {
                accessor = CreateAccessorInternal(propertyInfo, indexValue);

                // Add cannot collide here, because the miss was observed under the same lock.
                _cache.Add(context, accessor);
            }
            else
            {
                accessor = (IPropertyValueAccessor)val;
            }
        }

        return accessor;
    }

    /// <summary>
    /// Closes PropertyWrapper over the declaring type and the property type; a string Name declared
    /// on a base class Person gives PropertyWrapper&lt;Person, string&gt; even when the
    /// PropertyInfo came from a derived type.
    /// </summary>
    public static IPropertyAccessor CreateAccessor(PropertyInfo propertyInfo)
    {
        if (propertyInfo is null)
        {
            throw new ArgumentNullException(nameof(propertyInfo));
        }

        var wrapperType = typeof(PropertyWrapper<,>).MakeGenericType(propertyInfo.DeclaringType, propertyInfo.PropertyType);

        return (IPropertyAccessor)Activator.CreateInstance(wrapperType, propertyInfo);
    }

    public static IFieldAccessor CreateAccessor(FieldInfo fieldInfo)
    {
        if (fieldInfo is null)
        {
            throw new ArgumentNullException(nameof(fieldInfo));
        }

        var wrapperType = typeof(FieldWrapper<,>).MakeGenericType(fieldInfo.DeclaringType, fieldInfo.FieldType);

        return (IFieldAccessor)Activator.CreateInstance(wrapperType, fieldInfo);
    }

    public static IPropertyAccessor CreateAccessor(PropertyInfo propertyInfo, object indexValue)
    {
        if (propertyInfo is null)
        {
            throw new ArgumentNullException(nameof(propertyInfo));
        }

        if (indexValue is null)
        {
            throw new ArgumentNullException(nameof(indexValue));
        }

        // The third type argument is the runtime type of indexValue, so an index of 3 gives TIndex
        // = int; the indexer's parameter must accept that type for the delegates to bind.
        var wrapperType = typeof(IndexerPropertyWrapper<,,>).MakeGenericType(propertyInfo.DeclaringType, propertyInfo.PropertyType, indexValue.GetType());

        return (IPropertyAccessor)Activator.CreateInstance(wrapperType, propertyInfo, indexValue);
    }

    public static IPropertyValueAccessor CreateValueAccessor(PropertyInfo propertyInfo)
    {
        if (propertyInfo is null)
        {
            throw new ArgumentNullException(nameof(propertyInfo));
        }

        var wrapperType = typeof(PropertyValueWrapper<,>).MakeGenericType(propertyInfo.DeclaringType, propertyInfo.PropertyType);

        return (IPropertyValueAccessor)Activator.CreateInstance(wrapperType, propertyInfo);
    }

    public static IFieldValueAccessor CreateValueAccessor(FieldInfo fieldInfo)
    {
        if (fieldInfo is null)
        {
            throw new ArgumentNullException(nameof(fieldInfo));
        }

        var wrapperType = typeof(FieldValueWrapper<,>).MakeGenericType(fieldInfo.DeclaringType, fieldInfo.FieldType);

        return (IFieldValueAccessor)Activator.CreateInstance(wrapperType, fieldInfo);
    }

    public static IPropertyValueAccessor CreateValueAccessor(PropertyInfo propertyInfo, object indexValue)
    {
        if (propertyInfo is null)
        {
            throw new ArgumentNullException(nameof(propertyInfo));
        }

        if (indexValue is null)
        {
            throw new ArgumentNullException(nameof(indexValue));
        }

        var wrapperType = typeof(IndexerPropertyValueWrapper<,,>).MakeGenericType(propertyInfo.DeclaringType, propertyInfo.PropertyType, indexValue.GetType());

        return (IPropertyValueAccessor)Activator.CreateInstance(wrapperType, propertyInfo, indexValue);
    }

    /// <summary>
    /// Entry point for untyped read-write access; the member must pass IsPropertyOrFieldMemberType
    /// before any cache key is built.
    /// </summary>
    public static IMemberAccessor GetAccessor(MemberInfo memberInfo)
    {
        if (memberInfo.IsPropertyOrFieldMemberType() is false)
        {
            throw new ArgumentException("Member must be property or field.", nameof(memberInfo));
        }

        var context = new MemberInfoContext(memberInfo);

        IMemberAccessor accessor = null;
        lock (_cache)
        {
            if (!_cache.TryGetValue(context, out var val) || (val is IMemberValueAccessor))
            {
                // CreateAccessor returns a read-only wrapper for setter-less properties and
                // readonly fields; when that wrapper is not an IMemberAccessor, the as-cast yields
                // null and the throw below fires.
                accessor = CreateAccessor(memberInfo) as IMemberAccessor;

                _cache[context] = accessor ?? throw new InvalidOperationException("Unable to create member accessor. Member does not have set method.");
            }
            else
            {
                accessor = (IMemberAccessor)val;
            }
        }

        return accessor;
    }

    /// <summary>
    /// Caches whatever CreateAccessor returns, so a settable member stores its read-write wrapper
    /// here too; hits are returned without checking their kind.
    /// </summary>
    public static IMemberValueAccessor GetValueAccessor(MemberInfo memberInfo)
    {
        if (memberInfo.IsPropertyOrFieldMemberType() is false)
        {
            throw new ArgumentException("Member must be property or field.", nameof(memberInfo));
        }

        var context = new MemberInfoContext(memberInfo);

        IMemberValueAccessor accessor = null;
        lock (_cache)
        {
            if (!_cache.TryGetValue(context, out var val))
            {
                accessor = CreateAccessor(memberInfo);

                _cache.Add(context, accessor);
            }
            else
            {
                accessor = (IMemberValueAccessor)val;
            }
        }

        return accessor;
    }

    /// <summary>
    /// Dispatches by MemberType to the field or property builder, and other member kinds throw
    /// NotSupportedException; it neither caches nor validates the member first.
    /// </summary>
    public static IMemberValueAccessor CreateAccessor(MemberInfo memberInfo)
    {
        var memberType = memberInfo.MemberType;

        switch (memberType)
        {
            case MemberTypes.Field:
                return CreateAccessorInternal((FieldInfo)memberInfo);

            case MemberTypes.Property:
                return CreateAccessorInternal((PropertyInfo)memberInfo);

            default:
                throw new NotSupportedException();
        }
    }

    private static IPropertyValueAccessor CreateAccessorInternal(PropertyInfo propertyInfo)
    {
        if (propertyInfo is null)
        {
            throw new ArgumentNullException(nameof(propertyInfo));
        }

        // Passing true includes private and internal setters, so a property with a private set
        // still gets a read-write PropertyWrapper.
        var setter = propertyInfo.GetSetMethod(true);
        if (setter is null)
        {
            return CreateValueAccessor(propertyInfo);
        }

        return CreateAccessor(propertyInfo);
    }

    private static IFieldValueAccessor CreateAccessorInternal(FieldInfo fieldInfo)
    {
        if (fieldInfo is null)
        {
            throw new ArgumentNullException(nameof(fieldInfo));
        }

        // InitOnly marks readonly fields, which get a getter-only wrapper; every other field gets
        // a FieldWrapper with an emitted setter.
        if (fieldInfo.Attributes.HasFlag(FieldAttributes.InitOnly))
        {
            return CreateValueAccessor(fieldInfo);
        }

        return CreateAccessor(fieldInfo);
    }

    /// <summary>
    /// Used by GetValueAccessor for indexers; it applies the same set-method test as the
    /// non-indexed property overload, then passes the index value along.
    /// </summary>
    public static IPropertyValueAccessor CreateAccessorInternal(PropertyInfo propertyInfo, object indexValue)
    {
        if (propertyInfo is null)
        {
            throw new ArgumentNullException(nameof(propertyInfo));
        }

        var setter = propertyInfo.GetSetMethod(true);
        if (setter is null)
        {
            return CreateValueAccessor(propertyInfo, indexValue);
        }

        return CreateAccessor(propertyInfo, indexValue);
    }
}
