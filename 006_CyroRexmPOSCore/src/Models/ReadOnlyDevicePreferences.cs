/*
 * Read-only preferences built on ReadOnlySettings. The typed DeepClone is reachable only through
 * the explicit generic interface, and it builds a new instance from ToDictionary().
 */
using CyroRex.Data;
using CyroRex.mPOS.Core.Interfaces;
using System;
using System.Collections.Generic;

namespace CyroRex.mPOS.Core.Models
{
    public class ReadOnlyDevicePreferences
        : ReadOnlySettings,
          IDevicePreferences,
          IDeepCloneable<ReadOnlyDevicePreferences>
    {
        public ReadOnlyDevicePreferences()
        {
        }

        public ReadOnlyDevicePreferences(IDictionary<String, String> dict)
            : base(dict)
        {
        }

        public ReadOnlyDevicePreferences(ReadOnlyDevicePreferences settings)
            : base(settings)
        {
        }

        #region IDeepCloneable implementation

        /// <summary>
        /// This is an explicit implementation, so callers must hold the object as
        /// IDeepCloneable&lt;ReadOnlyDevicePreferences&gt; to call it.
        /// </summary>
        ReadOnlyDevicePreferences IDeepCloneable<ReadOnlyDevicePreferences>.DeepClone()
            => new ReadOnlyDevicePreferences(this.ToDictionary());

        #endregion IDeepCloneable implementation
    }
}
