/*
 * A model that stores an arbitrary value under a string key; GetId returns the key, so the key
 * identifies the entry.
 */
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Data.MongoDB.Models
{
    public sealed class KeyValue : Model
    {
        public string Key { get; set; }
        public object Value { get; set; }

        public KeyValue()
        { }

        public KeyValue(string key, object value)
        {
            Key = key;
            Value = value;
        }

        public override object GetId()
        {
            return Key;
        }
    }
}
