/*
 * Generates IDs by counting up from the value GetLastId returns until IsValid accepts one, then
 * Serialize turns it into text. For example, with a last ID of 5 and 6 rejected, the result is
 * Serialize(7).
 */
using System;

namespace CyroRex.Portos.Core.Models
{
    internal abstract class SequentialStringInt32IdGenerator : IStringIdGenerator
    {
        public string Generate()
        {
            var startId = GetLastId();
            int id;

            do
            {
                // The pre-increment yields the new value, so the first candidate is the one
                // after GetLastId().
                id = ++startId;

                // In an unchecked context, incrementing int.MaxValue wraps to int.MinValue, so the
                // search stops here.
                if (id == int.MinValue)
                {
                    throw new InvalidOperationException("Unable to generate valid ID.");
                }
            }
            while (!IsValid(id));

            return Serialize(id);
        }

        protected abstract int GetLastId();

        protected abstract bool IsValid(int id);

        protected abstract string Serialize(int id);
    }
}
