/*
 * Exposes a read-only integer version; IHasSettableVersion supplies the matching setter method.
 */
namespace CyroRex.Solari.Auditing;

public interface IHasVersion
{
    int Version { get; }
}
