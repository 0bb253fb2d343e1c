using CyroRex.mPOS.Core.Models.Security;

namespace CyroRex.mPOS.Core.Models.Deltas
{
    /// <summary>
    /// A fiscal to store (<c>source</c>) against the stored one of the same name (<c>target</c>).
    /// </summary>
    public class FiscalDelta : Delta<Fiscal>
    {
        public FiscalDelta(Fiscal source, Fiscal target)
            : base(source, target)
        {
        }

        public void Authorize(PortosPrincipal user)
        {
            user.RequireRole(this.IsNew ? Roles.FiscalCreate : this.IsUpdated ? Roles.FiscalUpdate : Roles.FiscalDelete);
        }
    }
}
