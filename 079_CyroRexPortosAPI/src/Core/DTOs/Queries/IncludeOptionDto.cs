using CyroRex.Data.Querying;

namespace CyroRex.Portos.API.Core.DTOs.Queries
{
    /// <summary>
    /// Specifies an include option dto.
    /// </summary>
    public class IncludeOptionDto
    {
        /// <summary>
        /// Gets or sets the name of the member.
        /// </summary>
        /// <value>
        /// The name of the member.
        /// </value>
        public string MemberName { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IncludeOptionDto"/> class.
        /// </summary>
        /// <param name="memberName">Name of the member.</param>
        public IncludeOptionDto(string memberName)
        {
            // The member name is kept as given. No check is made against the model's members.
            MemberName = memberName;
        }

        /// <summary>
        /// Converts the include option to a model.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <returns></returns>
        public IncludeOption ToModel<TModel>()
        {
            // Uses the DTO name directly against TModel without any mapping. Use
            // IncludeOptionsDtoExtensions.ToModel when the DTO and model names differ.
            return new IncludeOption(typeof(TModel), MemberName);
        }
    }
}
