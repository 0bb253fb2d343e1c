// Stand-in for the unserved package Prism (Prism.Core): only the members this project calls.
using System;

namespace Prism
{
    /// <summary>An object that knows whether it is the active one, e.g. the active view of a region.</summary>
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}
