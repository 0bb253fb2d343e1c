/*
 * Attribute that attaches one fixed text value to an enum field, read back through ExportValue; it
 * is not inherited.
 */
using System;

namespace CyroRex.KrosOmegaClient.Attributes
{
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    internal class ExportValueAttribute : Attribute
    {
        private readonly string value;

        public ExportValueAttribute(string value)
        {
            this.value = value;
        }

        public string ExportValue => value;
    }
}
