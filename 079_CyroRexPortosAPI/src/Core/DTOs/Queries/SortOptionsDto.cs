using System.Collections.Generic;

namespace CyroRex.Portos.API.Core.DTOs.Queries
{
    /// <summary>
    /// Adds no members to the list. The sort options are kept in the order they were added.
    /// </summary>
    public class SortOptionsDto : List<SortOptionDto>
    {
        public SortOptionsDto()
        {
        }

        /// <summary>
        /// Copies the given items into the new list.
        /// </summary>
        public SortOptionsDto(IEnumerable<SortOptionDto> items) : base(items)
        {
        }
    }
}
