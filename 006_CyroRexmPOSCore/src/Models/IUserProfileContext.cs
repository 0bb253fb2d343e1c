namespace CyroRex.mPOS.Core.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// A user profile holding a name, a user name, its rights and the view of its device.
    /// </summary>
    public interface IUserProfileContext
    {
        string Name { get; }
        string UserName { get; }
        IEnumerable<string> Rights { get; }
        IUserProfileContextDevice Device { get; }
    }
}
