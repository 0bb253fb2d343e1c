/*
 * Maps a Setting<T> source to any destination type by mapping only its inner Value from T to that
 * type. IsSet is not checked; only a null Value gives null.
 */
using System;
using AutoMapper;
using AutoMapper.Internal;

namespace CyroRex.Configuration.Mapping
{
    /// <summary>
    /// Provides a setting to object mapper.
    /// </summary>
    public sealed class SettingToObjectMapper : ObjectMapper
    {
        /// <inheritdoc/>
        public override bool IsMatch(TypePair context)
            => context.SourceType.IsGenericType &&
               context.SourceType.GetGenericTypeDefinition() == typeof(Setting<>);

        /// <inheritdoc/>
        public override object Map(object source, object destination, Type sourceType, Type destinationType, ResolutionContext context)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            var setting = (ISetting)source;
            return setting.Value == null ? null : context.Mapper.Map(setting.Value, setting.ValueType, destinationType);
        }
    }
}
