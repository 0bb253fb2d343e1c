/*
 * Collects bytes in a growable list, converting strings through the encoding supplied at
 * construction and adding a carriage return and line feed for each line break. Every add method
 * returns the same instance so calls can be chained, and GetBytes and ToString copy out the buffer
 * without clearing it.
 */
using System.Collections.Generic;
using System.Text;

namespace CyroRex.ByteArray
{
    public partial class ByteCollection
    {
        /// <summary>
        /// These two bytes are added as they are, whatever the encoding, so text in a multi-byte
        /// encoding such as UTF-16 gets single-byte line breaks.
        /// </summary>
        private static readonly byte[] NewLine = { 13, 10 };

        private readonly List<byte> data;
        private readonly Encoding encoding;
        
        public ByteCollection(Encoding encoding)
        {
            this.encoding = encoding;
            data = new List<byte>();
        }

        public byte[] GetBytes()
        {
            return data.ToArray();
        }
        
        public ByteCollection AddRange(IEnumerable<byte> collection)
        {
            data.AddRange(collection);
            return this;
        }

        public ByteCollection AddRange(string data)
        {
            return AddRange(encoding.GetBytes(data));
        }
        
        public ByteCollection AddLine()
        {
            return AddRange(NewLine);
        }
        
        public ByteCollection AddLine(IEnumerable<byte> collection)
        {
            return AddRange(collection).AddLine();
        }
        
        public ByteCollection AddLine(string data)
        {
            return AddRange(data).AddLine();
        }

        public override string ToString()
        {
            var collection = data.ToArray();
            return encoding.GetString(collection, 0, collection.Length);
        }
    }
}
