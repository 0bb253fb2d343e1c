/*
 * Carries settings for one validation call, of which only a member name exists.
 */
namespace CyroRex.Validation
{
    public sealed class ValidationContext
    {
        public string MemberName { get; set; }
    }
}
