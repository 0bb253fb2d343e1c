/*
 * Settings store for fiscal devices. It has no copy constructor, so DeepClone passes itself to the
 * dictionary constructor, the only one-argument overload.
 */
using System.Collections.Generic;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
    public sealed class FiscalSettings : Settings, IDeepCloneable<FiscalSettings>
    {
        public FiscalSettings()
        {
        }

        public FiscalSettings(IDictionary<string, string> dict) : base(dict)
        {
        }

        public FiscalSettings DeepClone()
        {
            return new FiscalSettings(this);
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
