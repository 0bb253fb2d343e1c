/*
 * Static helpers that assign a generated Guid id, test whether all keys are unset, and compare two
 * entities by type and keys. TrySetGuidId takes an untyped object and calls the generator factory
 * only once it knows the entity needs an id. EntityEquals treats two entities as equal when one
 * type is assignable from the other and their keys match in order. It never matches entities whose
 * keys are all default, so two unsaved entities are not taken as the same one.
 */
using System;
using CommunityToolkit.Diagnostics;
using CyroRex.Solari.Guids;
using CyroRex.Solari.Reflection.Helpers;

namespace CyroRex.Solari.Domain.Entities;

public static class EntityHelper
{
    public static bool TrySetGuidId(object entity, Func<IGuidGenerator> generatorFactory)
    {
        Guard.IsNotNull(entity);
        Guard.IsNotNull(generatorFactory);

        // Returns false when the entity is not Guid-keyed or already has a non-empty id.
        if (entity is not IEntity<Guid> entityWithGeneratedId || 
            entityWithGeneratedId.Id != default)
            return false;

        // An entity may expose a Guid id without being settable; then nothing is generated.
        if (entity is not IHasSettableId<Guid> entityHavingSetId)
            return false;

        var id = generatorFactory().Create();
        entityHavingSetId.SetId(id);
        
        return true;
    }

    public static bool HasDefaultKeys(IEntity entity)
    {
        Guard.IsNotNull(entity);

        var keys = entity.GetKeys();
        foreach (var key in keys)
        {
            if (!IsDefaultKeyValue(key))
            {
                return false;
            }
        }

        return true;
    }

    public static bool EntityEquals(IEntity entity1, IEntity entity2)
    {
        if (entity1 == null || entity2 == null)
        {
            return false;
        }

        if (ReferenceEquals(entity1, entity2))
        {
            return true;
        }

        var typeOne = entity1.GetType();
        var typeTwo = entity2.GetType();

        if (!typeOne.IsAssignableFrom(typeTwo) && !typeTwo.IsAssignableFrom(typeOne))
        {
            return false;
        }

        if (HasDefaultKeys(entity1) && HasDefaultKeys(entity2))
        {
            return false;
        }

        var entityOneKeys = entity1.GetKeys();
        var entityTwoKeys = entity2.GetKeys();

        if (entityOneKeys.Length != entityTwoKeys.Length)
        {
            return false;
        }

        for (var i = 0; i < entityOneKeys.Length; i++)
        {
            var key1 = entityOneKeys[i];
            var key2 = entityTwoKeys[i];

            if (key1 == null && key2 == null)
            {
                continue;
            }

            if (key1 == null || key2 == null)
            {
                return false;
            }

            // A single key pair that is default on both sides makes the entities unequal, even if
            // other keys match.
            if (TypeHelper.IsDefaultValue(key1) && TypeHelper.IsDefaultValue(key2))
            {
                return false;
            }

            if (!key1.Equals(key2))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Counts zero and negative int and long ids as unset, so -1 and 0 count as default but 1 does
    /// not; other types fall back to TypeHelper.IsDefaultValue.
    /// </summary>
    private static bool IsDefaultKeyValue(object? value)
    {
        if (value == null)
        {
            return true;
        }

        var type = value.GetType();

        if (type == typeof(int))
        {
            return Convert.ToInt32(value) <= 0;
        }

        if (type == typeof(long))
        {
            return Convert.ToInt64(value) <= 0;
        }

        return TypeHelper.IsDefaultValue(value);
    }
}
