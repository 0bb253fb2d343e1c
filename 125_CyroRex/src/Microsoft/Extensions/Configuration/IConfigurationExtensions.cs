/*
 * Binds configuration onto an object in two passes. First the standard ConfigurationBinder fills
 * what it can, then a reflection walk visits reference-type properties whose section exists.
 * Abstract or interface values, including elements of generic lists of such types, are built by
 * the supplied ObjectFactory from their section and then bound. Concrete nested objects and
 * existing list items are recursed into with the standard pass off. A null factory ends the work
 * after the standard pass.
 */
using System;
using System.Collections;
using System.Reflection;
using CyroRex.PrismWpfApp.Abstractions.Configuration;

namespace Microsoft.Extensions.Configuration;

static class IConfigurationExtensions
{
    public static void Bind(this IConfiguration configuration, object instance, ObjectFactory objectFactory)
        => Bind(configuration, instance, objectFactory, true);

    private static void Bind(IConfiguration configuration, object instance, ObjectFactory objectFactory, bool runStandardBinder)
    {
        if (configuration is null)
        {
            throw new ArgumentNullException(nameof(configuration));
        }

        if (instance is null)
        {
            throw new ArgumentNullException(nameof(instance));
        }

        // Recursive calls into already-populated objects pass false, so a section bound by the
        // enclosing standard pass is not bound twice.
        if (runStandardBinder)
        {
            ConfigurationBinder.Bind(configuration, instance);
        }

        if (objectFactory is null)
        {
            //for BindingConfiguration, at the moment there is no reason to also create objects
            return;
        }

        // Uses the runtime type rather than the declared one, so public properties declared on a
        // derived class are visited too.
        var instanceProperties = instance.GetType().GetProperties();

        foreach (var propertyInfo in instanceProperties)
        {
            var propertyType = propertyInfo.PropertyType;

            // Scalars are left to the standard binder; only reference types can hold nested
            // sections worth walking.
            if (propertyType.IsPrimitive || propertyType.IsValueType || propertyType.IsEnum || propertyType == typeof(string))
            {
                continue;
            }

            var section = configuration.GetSection(propertyInfo.Name);

            // Properties without a matching key stay untouched, so the factory is never asked to
            // build from an absent section.
            if (!section.Exists())
            {
                continue;
            }

            object? propertyValue;

            // The standard binder cannot construct these types, so the factory chooses the
            // concrete type from the section; its result replaces the property value even when it
            // is null.
            if (propertyType.IsAbstract || propertyType.IsInterface)
            {
                propertyValue = CreateAndBindValueForAbstractPropertyTypeOrInterface(propertyType, objectFactory, section);
                propertyInfo.SetValue(instance, propertyValue);
            }
            else
            {
                //propertyValue is not null due to this: https://learn.microsoft.com/en-gb/dotnet/api/microsoft.extensions.configuration.configurationbinder.getvalue?view=dotnet-plat-ext-7.0#microsoft-extensions-configuration-configurationbinder-getvalue(microsoft-extensions-configuration-iconfiguration-system-type)
                propertyValue = propertyInfo.GetValue(instance);
            }

            if (propertyValue is null)
            {
                continue;
            }

            //Plz note:
            //We do not check for IEnumerable or ICollection, we use IList:
            if (propertyType.IsAssignableTo(typeof(IList)) && propertyType.IsGenericType)
            {
                var elementType = propertyType.GenericTypeArguments[0];

                if (elementType.IsPrimitive || elementType.IsValueType || elementType.IsEnum || elementType == typeof(string))
                {
                    continue;
                }

                if (elementType.IsAbstract || elementType.IsInterface)
                {
                    var list = (IList)Activator.CreateInstance(propertyType);

                    // Elements come from child sections keyed 0, 1, 2 and so on until the first
                    // missing index. If the factory returns null for index 1, that element is
                    // dropped and reading continues at index 2.
                    var elementIdx = 0;
                    while (true)
                    {
                        var elementSection = section.GetSection($"{elementIdx}");
                        if (!elementSection.Exists())
                        {
                            break;
                        }

                        var elementValue = CreateAndBindValueForAbstractPropertyTypeOrInterface(elementType, objectFactory, elementSection);
                        if (elementValue is not null)
                        {
                            list.Add(elementValue);
                        }

                        elementIdx += 1;
                    }

                    propertyInfo.SetValue(instance, list);
                }
                else
                {
                    //here we expect that the property has at least one configuration entry, that's why next approach works:
                    var list = (IList)propertyInfo.GetValue(instance, null)!;
                    // Item i pairs with child section i; for example, list[2] is rebound from
                    // section "2" so its abstract members receive factory-built values.
                    for (var i = 0; i < list.Count; i++)
                    {
                        var item = list[i];
                        if (item is null)
                        {
                            continue;
                        }

                        var itemSection = section.GetSection($"{i}");
                        Bind(itemSection, item, objectFactory, false);
                    }
                }
            }
            else
            {
                // Recurse into a concrete nested object so that its own abstract or interface
                // members are handled.
                Bind(section, propertyValue, objectFactory, false);
            }
        }

        // Binds the new instance with the standard pass enabled, because nothing has populated it
        // yet.
        static object? CreateAndBindValueForAbstractPropertyTypeOrInterface(
            Type abstractPropertyType,
            ObjectFactory objectFactory,
            IConfigurationSection section)
        {
            if (abstractPropertyType is null)
            {
                throw new ArgumentNullException(nameof(abstractPropertyType));
            }

            if (objectFactory is null)
            {
                throw new ArgumentNullException(nameof(objectFactory));
            }

            if (section is null)
            {
                throw new ArgumentNullException(nameof(section));
            }

            var value = objectFactory(abstractPropertyType, section);
            if (value is not null)
            {
                Bind(section, value, objectFactory);
            }

            return value;
        }
    }
}
