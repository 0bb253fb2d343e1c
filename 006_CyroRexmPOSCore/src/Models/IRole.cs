/*
 * A named role with a label and description; its rights and environment names are exposed as IList
 * rather than as arrays.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System.Collections.Generic;

    public interface IRole
    {
        string Name { get; }

        string Label { get; }

        string Description { get; }

        IList<string> Rights { get; }

        IList<string> EnvNames { get; }
    }
}
