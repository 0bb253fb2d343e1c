namespace CyroRex.Portos.Notifications
{
    /// <summary>
    /// Keeps one value once it has been computed.
    /// </summary>
    internal sealed class ValueCache
    {
        public bool HasValue { get; private set; }

        public object Value { get; private set; }

        public void SetValue(object value)
        {
            this.Value = value;
            this.HasValue = true;
        }
    }
}
