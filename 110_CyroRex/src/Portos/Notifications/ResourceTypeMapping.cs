using System;

namespace CyroRex.Portos.Notifications
{
    /// <summary>
    /// Converts a resource model to the form it is sent in and back.
    /// </summary>
    public interface IResourceTypeConverter
    {
        object Convert(object source);

        object ConvertBack(object destination);
    }

    /// <summary>
    /// Ties a resource name (for example "plus") to its model type, the type it is serialized as and
    /// the converter between the two.
    /// </summary>
    public sealed class ResourceTypeMapping
    {
        public ResourceTypeMapping(string resourceName, Type sourceType, Type destinationType, IResourceTypeConverter converter)
        {
            // A null or empty name throws, while a whitespace-only name is accepted.
            if (string.IsNullOrEmpty(resourceName))
            {
                throw new ArgumentException("Resource name can not be empty.", nameof(resourceName));
            }

            this.ResourceName = resourceName;
            this.SourceType = sourceType ?? throw new ArgumentNullException(nameof(sourceType));
            this.DestinationType = destinationType ?? throw new ArgumentNullException(nameof(destinationType));
            this.Converter = converter ?? throw new ArgumentNullException(nameof(converter));
        }

        public string ResourceName { get; }

        public Type SourceType { get; }

        public Type DestinationType { get; }

        public IResourceTypeConverter Converter { get; }

        public static ResourceTypeMapping Create<TSource, TDestination>(string resourceName, Func<TSource, TDestination> convert, Func<TDestination, TSource> convertBack)
        {
            // Both delegates are required. A null one throws ArgumentNullException when the
            // mapping is created, not on first use.
            return Create<TSource, TDestination>(resourceName, new DelegateConverter<TSource, TDestination>(convert, convertBack));
        }

        public static ResourceTypeMapping Create<TSource, TDestination>(string resourceName, IResourceTypeConverter converter)
        {
            // The recorded types come from the type arguments, not from the converter. The
            // converter must work on the same TSource and TDestination.
            return new ResourceTypeMapping(resourceName, typeof(TSource), typeof(TDestination), converter);
        }

        private sealed class DelegateConverter<TSource, TDestination> : IResourceTypeConverter
        {
            private readonly Func<TSource, TDestination> convert;
            private readonly Func<TDestination, TSource> convertBack;

            public DelegateConverter(Func<TSource, TDestination> convert, Func<TDestination, TSource> convertBack)
            {
                this.convert = convert ?? throw new ArgumentNullException(nameof(convert));
                this.convertBack = convertBack ?? throw new ArgumentNullException(nameof(convertBack));
            }

            /// <summary>
            /// An object of another type throws InvalidCastException.
            /// </summary>
            public object Convert(object source) => this.convert((TSource)source);

            public object ConvertBack(object destination) => this.convertBack((TDestination)destination);
        }
    }
}
