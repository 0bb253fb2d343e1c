/*
 * Adds a fixed offset to every System.Diagnostics.Stopwatch reading so measured time can begin
 * from a nonzero value. Start, Stop, Reset and Restart go straight to the inner stopwatch and
 * leave the offset unchanged, so after Reset, Elapsed reports the offset rather than zero.
 */
#nullable enable

namespace Utilities
{

  using System;
  using System.Diagnostics;

  internal class OffsetStopwatch
  {
    private readonly Stopwatch stopwatch;

    private TimeSpan offset;

    public OffsetStopwatch()
      : this(TimeSpan.Zero)
    {
    }

    public OffsetStopwatch(TimeSpan offset)
    {
      this.stopwatch = new Stopwatch();
      this.SetOffset(offset);
    }

    public TimeSpan Offset
    {
      get
      {
        return this.offset;
      }

      set
      {
        // Only the upper bound is checked; negative offsets are stored as given.
        if (value.TotalMilliseconds > 9.2233720368547758E+18)
        {
          throw new ArgumentOutOfRangeException(nameof(value));
        }

        this.offset = value;
      }
    }

    public void SetOffset(TimeSpan offset)
    {
      this.Offset = offset;
    }

    public TimeSpan Elapsed => this.stopwatch.Elapsed + this.offset;

    public long ElapsedMilliseconds => this.stopwatch.ElapsedMilliseconds + (long)this.offset.TotalMilliseconds;

    /// <summary>
    /// The offset becomes Stopwatch ticks through Frequency, not TimeSpan ticks; at a Frequency of
    /// 10,000,000, a 2 s offset adds 20,000,000.
    /// </summary>
    public long ElapsedTicks => this.stopwatch.ElapsedTicks + (long)(this.offset.TotalSeconds * Stopwatch.Frequency);

    public bool IsRunning => this.stopwatch.IsRunning;

    public static long GetTimestamp()
    {
      return Stopwatch.GetTimestamp();
    }

    public static OffsetStopwatch StartNew()
    {
      return OffsetStopwatch.StartNew(TimeSpan.Zero);
    }

    public static OffsetStopwatch StartNew(TimeSpan offset)
    {
      OffsetStopwatch stopwatch = new OffsetStopwatch(offset);
      stopwatch.Start();
      return stopwatch;
    }

    public void Reset()
    {
      this.stopwatch.Reset();
    }

    public void Restart()
    {
      this.stopwatch.Restart();
    }

    public void Start()
    {
      this.stopwatch.Start();
    }

    public void Stop()
    {
      this.stopwatch.Stop();
    }
  }
}
