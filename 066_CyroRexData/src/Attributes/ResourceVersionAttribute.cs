using System;

namespace CyroRex.Data.Attributes
{
    /// <summary>
    /// Marks the property that holds the version of a stored resource. A store raises the version on every update
    /// and refuses an update that carries an older version.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class ResourceVersionAttribute : Attribute
    {
    }
}
