/*
 * Holds a property together with an optional index value, rejecting null for either constructor
 * argument; IndexValue stays null after the one-argument constructor. It defines no equality of
 * its own, so instances compare by reference.
 */
using System;
using System.Reflection;

namespace CyroRex.Reflection;

internal sealed class PropertyInfoContext
{
    public PropertyInfoContext(PropertyInfo propertyInfo)
    {
        PropertyInfo = propertyInfo ?? throw new ArgumentNullException(nameof(propertyInfo));
    }

    public PropertyInfoContext(PropertyInfo propertyInfo, object indexValue)
        : this(propertyInfo)
    {
        IndexValue = indexValue ?? throw new ArgumentNullException(nameof(indexValue));
    }


    public PropertyInfo PropertyInfo { get; }

    public object IndexValue { get; }
}
