using AutoMapper;
using System;

namespace CyroRex.Portos.Notifications
{
    /// <summary>
    /// Converts resources with the maps of an AutoMapper configuration.
    /// </summary>
    public sealed class AutoMapperConverter<TSource, TDestination> : IResourceTypeConverter
    {
        private readonly IMapper mapper;

        public AutoMapperConverter(IMapper mapper)
        {
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
        }

        /// <summary>
        /// A source of another type throws InvalidCastException. The configuration must define the
        /// map in both directions.
        /// </summary>
        public object Convert(object source) => this.mapper.Map<TSource, TDestination>((TSource)source);

        public object ConvertBack(object destination) => this.mapper.Map<TDestination, TSource>((TDestination)destination);
    }
}
