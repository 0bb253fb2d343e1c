/*
 * Maps any source into a Setting<T> destination. An unset Setting source yields an unset Setting,
 * and a null source yields a set Setting holding null. Any other source is mapped by the running
 * mapper from its own type to T and wrapped as set.
 */
using System;
using AutoMapper;
using AutoMapper.Internal;

namespace CyroRex.Configuration.Mapping
{
    /// <summary>
    /// Provides an object to setting mapper.
    /// </summary>
    public sealed class ObjectToSettingMapper : ObjectMapper
    {
        /// <inheritdoc/>
        public override bool IsMatch(TypePair context) => Setting.IsSetting(context.DestinationType);

        /// <inheritdoc/>
        public override object Map(object source, object destination, Type sourceType, Type destinationType, ResolutionContext context)
        {
            if (destination == null)
            {
                throw new ArgumentNullException(nameof(destination));
            }

            if (!Setting.IsSetting(destinationType, out var valueType))
            {
                throw new ArgumentException(string.Format("Invalid destination type. Expecting '{0}'.", typeof(Setting<>)));
            }

            // An unset Setting source stays unset, so mapping keeps "not given" apart from null.
            if (source is ISetting setting && !setting.IsSet)
            {
                return Setting.Create(valueType, false, null);
            }

            // For a Setting<int> destination and a string source, context.Mapper maps the string
            // to int before the result is wrapped.
            var value = source != null ? context.Mapper.Map(source, sourceType, valueType) : null;
            return Setting.Create(valueType, true, value);
        }
    }
}
