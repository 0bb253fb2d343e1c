using System.Diagnostics;

namespace WellaLio.Core.Services
{
    /// <summary>
    /// It's a <see cref="System.Diagnostics.Stopwatch"/> which has additional <see cref="OffsetStopwatch.Offset"/> feature.
    /// Everything else is delegated to internal stopwatch.
    /// 
    /// HINT: Treat negative offset values as a backward movement
    /// HINT: You can provide an offset value when you create an OffsetStopwatch (see overloaded constructor)
    /// HINT: You can modify the offset value anytime using <see cref="OffsetStopwatch.SetOffset(TimeSpan)"/> method or <see cref="OffsetStopwatch.Offset"/> property.
    /// </summary>
    public class OffsetStopwatch
    {
        readonly Stopwatch _stopwatch;
        TimeSpan _offset;

        public OffsetStopwatch() : this(TimeSpan.Zero) { }
        public OffsetStopwatch(TimeSpan offset)
        {
            _stopwatch = new Stopwatch();
            // Goes through the property setter, so a constructor offset gets the same range check
            // as later changes.
            SetOffset(offset);
        }

        /// <summary>
        /// Offset we applied to internal <see cref="Stopwatch"/>
        /// </summary>
        public TimeSpan Offset
        {
            get => _offset;
            set
            {
                if (value.TotalMilliseconds > long.MaxValue)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                _offset = value;
            }
        }

        public void SetOffset(TimeSpan offset) => Offset = offset;

        /// <summary>
        /// The offset is added to every reading, so a negative offset can make it negative, e.g. -5
        /// s offset after 2 s running gives -3 s.
        /// </summary>
        public TimeSpan Elapsed => _stopwatch.Elapsed + _offset;
        /// <summary>
        /// Offset milliseconds are truncated toward zero before adding, e.g. 1.5 ms adds 1.
        /// </summary>
        public long ElapsedMilliseconds => _stopwatch.ElapsedMilliseconds + (long)_offset.TotalMilliseconds;
        public long ElapsedTicks => _stopwatch.ElapsedTicks + (long)(_offset.TotalSeconds * Stopwatch.Frequency);
        public bool IsRunning => _stopwatch.IsRunning;

        #region delegate to internal _stopwatch

        /// <summary>
        /// Raw timer value from the underlying Stopwatch; no offset is applied.
        /// </summary>
        public static long GetTimestamp() => Stopwatch.GetTimestamp();

        public static OffsetStopwatch StartNew() => StartNew(TimeSpan.Zero);
        public static OffsetStopwatch StartNew(TimeSpan offset)
        {
            var self = new OffsetStopwatch(offset);
            self.Start();
            return self;
        }

        /// <summary>
        /// Reset and Restart clear only the inner stopwatch; the offset is kept and is still added
        /// to readings.
        /// </summary>
        public void Reset() => _stopwatch.Reset();
        public void Restart() => _stopwatch.Restart();
        public void Start() => _stopwatch.Start();
        public void Stop() => _stopwatch.Stop();

        #endregion
    }
}
