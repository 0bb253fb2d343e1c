/*
 * Holds a payload either as a known original value or as an IValueProvider to convert from. Every
 * read goes through GetValueAsValueContainer. A present original value wins. Otherwise the
 * provider's converted result is cached, and with neither source an empty container is returned.
 * GetValue and TryGetValue differ only in how they read that container.
 */
using System;

namespace CyroRex.Portos.Notifications
{
    public class NotificationPayload
    {
        public NotificationPayload()
            :this(ValueContainer.Empty)
        { }

        public NotificationPayload(ValueContainer originalValue)
            : this(originalValue, null)
        { }

        /// <summary>
        /// Chaining to the parameterless constructor leaves OriginalValueContainer empty, so the
        /// provider becomes the only value source.
        /// </summary>
        public NotificationPayload(IValueProvider valueProvider)
            :this()
        {
            this.ValueProvider = valueProvider ?? throw new ArgumentNullException(nameof(valueProvider));
        }

        private NotificationPayload(ValueContainer originalValue, IValueProvider valueProvider)
        {
            this.OriginalValueContainer = originalValue ?? throw new ArgumentNullException(nameof(originalValue));
            this.ValueProvider = valueProvider;
        }

        /// <summary>
        /// Locked during reads, so concurrent callers on one payload do not convert the same value
        /// twice.
        /// </summary>
        private readonly ValueCache valueProviderCache = new ValueCache();

        public IValueProvider ValueProvider { get; }
        public ValueContainer OriginalValueContainer { get; }

        public object OriginalValue => this.OriginalValueContainer.Value;
        public bool HasOriginalValue => this.OriginalValueContainer.HasValue;

        /// <summary>
        /// True if either source exists. It does not check that a conversion to any type would
        /// succeed.
        /// </summary>
        public bool HasValue => this.OriginalValueContainer.HasValue || this.ValueProvider != null;

        public T GetValue<T>()
        {
            return this.GetValueAsValueContainer<T>().Value;
        }

        public bool TryGetValue<T>(out T value)
        {
            return this.GetValueAsValueContainer<T>().TryGetValue(out value);
        }

        public T GetValue<T>(Func<IValueProvider, T> valueConverter)
        {
            return this.GetValueAsValueContainer<T>(valueConverter).Value;
        }

        public bool TryGetValue<T>(Func<IValueProvider, T> valueConverter, out T value)
        {
            return this.GetValueAsValueContainer<T>(valueConverter).TryGetValue(out value);
        }

        private ValueContainer<T> GetValueAsValueContainer<T>()
        {
            return this.GetValueAsValueContainer<T>(this.DefaultValueConverter<T>);
        }

        private T DefaultValueConverter<T>(IValueProvider valueProvider)
        {
            return valueProvider.Deserialize<T>();
        }

        private ValueContainer<T> GetValueAsValueContainer<T>(Func<IValueProvider, T> valueConverter)
        {
            if (valueConverter is null)
            {
                throw new ArgumentNullException(nameof(valueConverter));
            }

            if (this.HasOriginalValue)
            {
                // On this path the valueConverter argument is ignored.
                return ValueContainer<T>.CreateFrom(this.OriginalValueContainer);
            }
            else if (this.ValueProvider != null)
            {
                T value;

                lock (this.valueProviderCache)
                {
                    // The cache keeps one value of whichever type was last converted. Example:
                    // GetValue<string> then GetValue<int> both convert, and a further
                    // GetValue<string> converts again. A cache hit also skips a custom converter,
                    // and a cached null never hits.
                    if (this.valueProviderCache.HasValue && this.valueProviderCache.Value is T cachedValue)
                    {
                        value = cachedValue;
                    }
                    else
                    {
                        value = valueConverter(this.ValueProvider);
                        this.valueProviderCache.SetValue(value);
                    }

                    return ValueContainer<T>.CreateFromValue(value);
                }
            }
            else
            {
                return ValueContainer<T>.Empty;
            }
        }

        /// <summary>
        /// Wraps any value, null included, as an original value, so a provider is never consulted.
        /// </summary>
        public static NotificationPayload FromValue(object value)
        {

            return new NotificationPayload(new ValueContainer(withValue: true, value));
        }
    }
}
