namespace CyroRex.mPOS.OrderManagement.Redirections
{
    using CyroRex.mPOS.Core.Models;

    /// <summary>
    /// Decides, per order, whether any endpoint redirections apply.
    /// </summary>
    public interface IOrderEndpointRedirectionsService
    {
        /// <summary>
        /// Tries to apply redirections on given <see cref="Order"/> instance, if any apply.
        /// </summary>
        /// <param name="context">If any redirections apply the method returns <code>true</code> and populates <paramref name="context"/> argument.</param>
        /// <returns>If any redirections apply it returns <code>true</code>; otherwise <code>false</code>.</returns>
        bool TryGetRedirectionContext(Order order, out IOrderEndpointRedirectionContext context);
    }
}
