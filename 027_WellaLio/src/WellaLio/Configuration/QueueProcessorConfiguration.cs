/*
 * Holds the queue's retry limit, defaulting to 3; the setter, which both constructors use, rejects
 * negatives.
 */
using System;

namespace WellaLio.Configuration
{
    public sealed record QueueProcessorConfiguration
    {
        public const int DefaultMaxRetryCount = 3;

        private int maxRetryCount;

        public QueueProcessorConfiguration()
        {
            MaxRetryCount = DefaultMaxRetryCount;
        }

        public QueueProcessorConfiguration(QueueProcessorConfiguration configuration)
        {
            if (configuration is null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            MaxRetryCount = configuration.MaxRetryCount;
        }

        /// <summary>
        /// Zero is accepted and -1 throws, so the valid range is 0 to int.MaxValue.
        /// </summary>
        public int MaxRetryCount
        {
            get => maxRetryCount;
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                maxRetryCount = value;
            }
        }
    }
}
