/*
 * Gender values numbered from 1, with Male as 1 and Female as 2.
 */
namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// No member has the value 0, so default(Gender) matches neither name.
    /// </summary>
    public enum Gender
    {
        Male = 1,
        Female
    }
}
