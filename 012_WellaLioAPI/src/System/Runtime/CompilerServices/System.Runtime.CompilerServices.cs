namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// This attribute is used by the compiler to indicate which safety rules are relaxed in a given module.
    /// </summary>
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        public readonly int Version;

        /// <summary>
        /// The version number is stored as given, with no range check.
        /// </summary>
        public RefSafetyRulesAttribute(int version)
        {
            Version = version;
        }
    }
}
