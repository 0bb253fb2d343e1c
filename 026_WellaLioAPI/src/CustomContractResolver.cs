/*
 * A Json.NET contract resolver that lets a property be read from extra JSON names given by
 * JsonPropertyAlias attributes. After the base resolver builds the normal properties, each alias
 * becomes an extra property that shares the primary's value provider and settings but is never
 * written. Input under either name fills the same member, while output uses only the primary name.
 * An alias may first be passed through the naming strategy, and it is dropped when it clashes with
 * a name already taken.
 */
using System.Collections.Immutable;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
namespace WellaLio.API;

internal class CustomContractResolver : CamelCasePropertyNamesContractResolver
{
    public bool ApplyNamingStrategyToAliases { get; }

    /// <summary>
    /// When applyNamingStrategyToAliases is true, aliases are renamed with the strategy given here,
    /// the same way primary names are.
    /// </summary>
    public CustomContractResolver(NamingStrategy namingStrategy = null, bool applyNamingStrategyToAliases = true)
    {
        NamingStrategy = namingStrategy;
        ApplyNamingStrategyToAliases = applyNamingStrategyToAliases;
    }

    protected override IList<JsonProperty> CreateProperties(Type type, Newtonsoft.Json.MemberSerialization memberSerialization)
    {
        // This is a snapshot of the base properties, which the loop reads while alias entries are
        // appended to a separate list.
        var primaryProperties = base.CreateProperties(type, memberSerialization)
            .ToImmutableList();

        // Aby sa nevytvárali duplikované properties (Name kolízie), len na collision s existujúcou property:
        var usedPropertyNames = primaryProperties
            .Where(p => p.PropertyName != null)
            .Select(p => p.PropertyName)
            .ToHashSet(StringComparer.Ordinal);

        var result = primaryProperties.ToList();

        foreach (var primary in primaryProperties)
        {
            var aliases = GetAliases(primary);
            if (aliases.Count == 0)
            {
                continue;
            }

            foreach (var rawAlias in aliases)
            {
                // Example: with the camel-case strategy from ConfigureDefaults, an alias "Qty"
                // becomes "qty".
                var aliasName = ApplyNamingStrategyToAliases
                    ? ResolvePropertyName(rawAlias)
                    : rawAlias;

                // Skips an alias that is ordinally equal to a primary name or to an alias already
                // added, so the first property to claim a name keeps it.
                if (usedPropertyNames.Contains(aliasName))
                {
                    continue;
                }

                var aliasProperty = CreateAliasProperty(primary, aliasName);
                result.Add(aliasProperty);
                usedPropertyNames.Add(aliasName);
            }
        }

        return result;
    }

    private static List<string> GetAliases(JsonProperty property)
    {
        // Collects alias names from the member's attributes, including inherited ones, and drops
        // blank names and exact duplicates. A property with no attribute provider gets an empty
        // list.
        return property.AttributeProvider?.GetAttributes(typeof(JsonPropertyAliasAttribute), inherit: true)
            .Cast<JsonPropertyAliasAttribute>()
            .Select(a => a.Name)
            .Where(n => !string.IsNullOrWhiteSpace(n))
            .Distinct(StringComparer.Ordinal)
            .ToList() ?? new List<string>();
    }

    private static JsonProperty CreateAliasProperty(JsonProperty primary, string aliasName)
    {
        // Readable false and ShouldSerialize returning false keep the alias out of output, and
        // everything else is copied from the primary so reading through the alias behaves the
        // same.
        var alias = new JsonProperty
        {
            PropertyName = aliasName,
            DeclaringType = primary.DeclaringType,
            PropertyType = primary.PropertyType,
            ValueProvider = primary.ValueProvider,
            AttributeProvider = primary.AttributeProvider,
            Writable = primary.Writable,
            Readable = false,
            ShouldSerialize = _ => false,
            ShouldDeserialize = primary.ShouldDeserialize,
            Converter = primary.Converter,
            MemberConverter = primary.MemberConverter,
            DefaultValue = primary.DefaultValue,
            DefaultValueHandling = primary.DefaultValueHandling,
            NullValueHandling = primary.NullValueHandling,
            ObjectCreationHandling = primary.ObjectCreationHandling,
            ReferenceLoopHandling = primary.ReferenceLoopHandling,
            TypeNameHandling = primary.TypeNameHandling,
            Required = primary.Required,
            GetIsSpecified = primary.GetIsSpecified,
            SetIsSpecified = primary.SetIsSpecified,
            HasMemberAttribute = primary.HasMemberAttribute,
            Ignored = primary.Ignored,
            IsReference = primary.IsReference,
            ItemConverter = primary.ItemConverter,
            ItemIsReference = primary.ItemIsReference,
            ItemReferenceLoopHandling = primary.ItemReferenceLoopHandling,
            ItemTypeNameHandling = primary.ItemTypeNameHandling,
            Order = primary.Order,
            UnderlyingName = primary.UnderlyingName,
        };

        return alias;
    }
}
