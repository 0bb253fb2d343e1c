using System;

namespace CyroRex.Portos.Notifications
{
    /// <summary>
    /// Holds a value together with the fact whether one was set, so a <see langword="null"/> value and
    /// no value are told apart.
    /// </summary>
    public class ValueContainer
    {
        public ValueContainer(bool withValue, object value)
        {
            this.HasValue = withValue;
            this.value = withValue ? value : null;
        }

        private readonly object value;

        public static ValueContainer Empty { get; } = new ValueContainer(false, null);

        public bool HasValue { get; }

        public object Value => this.HasValue ? this.value : throw new InvalidOperationException("Container has no value.");

        public static ValueContainer CreateFromValue(object value) => new ValueContainer(true, value);
    }

    public sealed class ValueContainer<T>
    {
        private ValueContainer(bool withValue, T value)
        {
            this.HasValue = withValue;
            this.value = value;
        }

        private readonly T value;

        public static ValueContainer<T> Empty { get; } = new ValueContainer<T>(false, default);

        public bool HasValue { get; }

        public T Value => this.HasValue ? this.value : throw new InvalidOperationException("Container has no value.");

        public bool TryGetValue(out T value)
        {
            value = this.HasValue ? this.value : default;
            return this.HasValue;
        }

        public static ValueContainer<T> CreateFromValue(T value) => new ValueContainer<T>(true, value);

        /// <summary>
        /// Takes the value of an untyped container; a value that is not a <typeparamref name="T"/> throws
        /// <see cref="InvalidCastException"/>.
        /// </summary>
        public static ValueContainer<T> CreateFrom(ValueContainer container)
        {
            if (container is null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            return container.HasValue ? CreateFromValue((T)container.Value) : Empty;
        }
    }
}
