using CyroRex.Data.Querying;

namespace CyroRex.Portos.API.Core.DTOs.Queries
{
    public class SortOptionDto
    {
        public string MemberName { get; set; }

        public SortOrder Order { get; set; }

        public SortOptionDto(string memberName, SortOrder order)
        {
            // The member name is kept as given; SortOptionsDtoExtensions.ToModel maps it to the
            // model's member paths.
            MemberName = memberName;
            Order = order;
        }
    }
}
