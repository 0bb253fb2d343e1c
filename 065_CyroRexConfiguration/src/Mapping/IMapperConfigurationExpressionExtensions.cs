using AutoMapper;
using AutoMapper.Internal;

namespace CyroRex.Configuration.Mapping
{
    /// <summary>
    /// Extension methods for <see cref="IMapperConfigurationExpression"/>.
    /// </summary>
    public static class IMapperConfigurationExpressionExtensions
    {
        /// <summary>
        /// Registers setting mappers to the mapper configuration instance.
        /// </summary>
        /// <param name="self">The configuration instance.</param>
        public static void RegisterSettingMappers(this IGlobalConfigurationExpression self)
        {
            // Make sure it has higer priority.
            self.Mappers.Insert(0, new SettingToObjectMapper());
            // Each Insert at index 0 pushes the previous one down, so ObjectToSettingMapper ends
            // up first and SettingToObjectMapper second, both ahead of the built-in mappers.
            // Setting-to-Setting pairs therefore match ObjectToSettingMapper.
            self.Mappers.Insert(0, new ObjectToSettingMapper());
        }
    }
}
