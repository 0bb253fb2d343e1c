/*
 * Maps a CardUpdate onto a new CardUpdate with the setting mappers registered. It checks that an
 * unset Setting stays unset and that a set one keeps its value.
 */
using AutoMapper;
using AutoMapper.Internal;
using CyroRex.Configuration;
using CyroRex.Configuration.Mapping;

namespace CyroRex.Libraries.Tests;

public class ObjectToSettingMapperTests
{
    public class CardUpdate
    {
        public Setting<string> SerialNumber { get; set; }

        public Setting<bool> IsActive { get; set; }
    }

    [Fact]
    public void Unset_settings_stay_unset_when_mapped_to_settings()
    {
        var mapper = new MapperConfiguration(c =>
        {
            c.Internal().RegisterSettingMappers();
            c.CreateMap<CardUpdate, CardUpdate>();
        }).CreateMapper();

        // Only IsActive is given. SerialNumber keeps its default, which the test expects to arrive
        // as a Setting whose IsSet is false.
        var copy = mapper.Map<CardUpdate>(new CardUpdate { IsActive = new Setting<bool>(true, true) });

        Assert.False(copy.SerialNumber.IsSet);
        Assert.Equal(new Setting<bool>(true, true), copy.IsActive);
    }
}
