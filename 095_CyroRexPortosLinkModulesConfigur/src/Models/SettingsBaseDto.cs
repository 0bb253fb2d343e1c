/*
 * Copies a section's entries into a plain dictionary, which the YAML serializer writes as a
 * mapping.
 */
using System.Collections.Generic;

namespace CyroRex.Portos.Link.Modules.Configuration.Models
{
    internal class SettingsBaseDto : Dictionary<string, object>
    {
        public SettingsBaseDto()
        {
        }

        public SettingsBaseDto(IDictionary<string, object> dict)
            : base(dict)
        {
        }
    }
}
