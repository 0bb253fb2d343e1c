namespace WellaLio.API;

/// <summary>
/// Another name under which the property is read from JSON (the contract resolver maps it to the property).
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class JsonPropertyAliasAttribute : Attribute
{
    public JsonPropertyAliasAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; }
}
