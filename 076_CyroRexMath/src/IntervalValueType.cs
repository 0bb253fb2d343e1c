namespace CyroRex.Math
{
    /// <summary>
    /// Whether the bound of an interval end belongs to the interval.
    /// </summary>
    public enum IntervalValueType
    {
        /// <summary>The bound belongs to the interval, written [ or ].</summary>
        Inclusive,

        /// <summary>The bound does not belong to the interval, written ( or ).</summary>
        Exclusive
    }

    /// <summary>
    /// The side of an interval a notation symbol stands on.
    /// </summary>
    public enum IntervalNotationPosition
    {
        Left,
        Right
    }
}
