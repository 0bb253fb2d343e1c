namespace System.Runtime.Serialization
{
    /// <summary>
    /// Optional values in serialization info: a null is not written, and a missing entry reads as
    /// null.
    /// </summary>
    internal static class SerializationInfoExtensions
    {
        public static bool TryAddValue<T>(this SerializationInfo self, string name, T value)
            where T : class
        {
            if (self == null) throw new ArgumentNullException(nameof(self));

            if (value == null)
            {
                return false;
            }

            self.AddValue(name, value);
            return true;
        }

        public static string GetStringOrDefault(this SerializationInfo self, string name)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));

            foreach (SerializationEntry entry in self)
            {
                if (entry.Name == name)
                {
                    return (string)entry.Value;
                }
            }

            return null;
        }
    }
}
