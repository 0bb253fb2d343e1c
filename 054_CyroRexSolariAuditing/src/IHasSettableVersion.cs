/*
 * Lets callers set the integer version that IHasVersion exposes only through a getter.
 */
namespace CyroRex.Solari.Auditing;

public interface IHasSettableVersion
{
    void SetVersion(int version);
}
