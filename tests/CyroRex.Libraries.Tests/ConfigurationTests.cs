/*
 * Checks the Meta settings store and its JSON serializer. Nested objects are read through
 * colon-separated paths, and missing keys give null or a supplied default. Values and whole Meta
 * objects compare equal after a serialize and deserialize round trip, and removing a scope leaves
 * keys that only share its prefix.
 */
using CyroRex.Configuration;
using CyroRex.Configuration.Binding;
using CyroRex.Configuration.Serializers.Json;

namespace CyroRex.Libraries.Tests;

public class ConfigurationTests
{
    [Fact]
    public void Settings_round_trip_through_json_and_nested_objects_read_as_paths()
    {
        var serializer = new MetaJsonSerializer();
        var meta = serializer.Deserialize(new StringReader("{\"Printer\":{\"Name\":\"POS-1\",\"Copies\":2,\"Cut\":true},\"Lines\":[\"a\",\"b\"]}"));

        // The nested Printer object's Name is reached through the path Printer:Name.
        Assert.Equal("POS-1", meta.GetString("Printer:Name"));
        Assert.Equal(2, meta.GetOptionalInt32("Printer:Copies"));
        Assert.True(meta.GetOptionalBoolean("Printer:Cut"));
        Assert.Equal(new[] { "a", "b" }, meta.GetList("Lines", s => s.Value!.Value.ToString()));
        Assert.Null(meta.GetOptionalString("Printer:Missing"));

        var writer = new StringWriter();
        serializer.Serialize(writer, meta);

        // The Meta read back from the written JSON must compare equal to the original.
        Assert.Equal(meta, serializer.Deserialize(new StringReader(writer.ToString())));
    }

    [Fact]
    public void A_missing_setting_gives_the_supplied_default()
    {
        Assert.Equal(2, new Meta().GetNullableOptional("Copies", x => x.ToInt32(), 2));
    }

    [Fact]
    public void Two_equal_large_unsigned_values_are_equal()
    {
        Assert.Equal(new MetaValue(ulong.MaxValue), new MetaValue(ulong.MaxValue));
    }

    [Fact]
    public void A_text_of_several_lines_round_trips()
    {
        Assert.Equal("Thank you\nfor your visit\n", MetaValue.Deserialize(new MetaValue("Thank you\nfor your visit\n").Serialize()).ToString());
    }

    [Fact]
    public void Removing_a_scope_keeps_the_keys_that_only_share_its_prefix()
    {
        var meta = new MetaJsonSerializer().Deserialize(new StringReader("{\"Printer\":{\"Name\":\"POS-1\"},\"PrinterCopies\":2}"));

        // The cast selects the IMeta overload, and setting the scope to null removes it.
        meta.SetScope("Printer", (IMeta?)null);

        Assert.False(meta.HasScope("Printer"));
        // PrinterCopies starts with Printer but is a separate key, so it survives the removal.
        Assert.Equal(2, meta.GetOptionalInt32("PrinterCopies"));
    }

    [Fact]
    public void A_setting_that_looks_like_a_date_is_kept_as_text()
    {
        var meta = new MetaJsonSerializer().Deserialize(new StringReader("{\"Since\":\"2024-01-02T03:04:05\"}"));

        // Text shaped like a date is returned unchanged rather than turned into a date value.
        Assert.Equal("2024-01-02T03:04:05", meta.GetString("Since"));
    }
}
