/*
 * Pairs a filter with its name; QueryFilter keeps a list of these and looks filters up by that
 * name.
 */
using System;

namespace CyroRex.NData
{
    public class FilterRegistrationInfo
    {
        public FilterRegistrationInfo(string name, IQueryModelFilter filter)
        {
            // Null and empty names both fail here.
            if(string.IsNullOrEmpty(name))
                throw new ArgumentException("Value can not be empty.", nameof(name));

            Name = name;
            Filter = filter ?? throw new ArgumentNullException(nameof(filter));
        }

        public string Name { get; }

        public IQueryModelFilter Filter { get; }
    }
}
