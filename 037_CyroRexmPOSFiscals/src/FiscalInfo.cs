using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using System;

namespace CyroRex.mPOS.Fiscals
{
  /// <summary>
  ///   The component used by the <see cref="FiscalDeviceProvider"/> class to hold information about the correlation
  ///   between an <see cref="IFiscal"/> object and an <see cref="IFiscalDevice"/> object.
  /// </summary>
  public sealed class FiscalInfo
  {
    /// <summary>
    ///   Initializes a new instance of the <see cref="FiscalInfo" /> class.
    /// </summary>
    /// <param name="fiscal">The fiscal.</param>
    /// <param name="fiscalDevice">The fiscal device.</param>
    /// <exception cref="ArgumentNullException">
    ///   fiscal or
    ///   fiscalDevice
    /// </exception>
    public FiscalInfo(IFiscal fiscal, IFiscalDevice fiscalDevice)
    {
      // Both references are required, so catalog code can dereference Fiscal and Device without
      // null checks.
      this.Fiscal = fiscal ?? throw new ArgumentNullException(nameof(fiscal));
      this.Device = fiscalDevice ?? throw new ArgumentNullException(nameof(fiscalDevice));
    }

    /// <summary>
    ///   Gets the <see cref="IFiscal"/> object that represents a fiscal record in the data base.
    /// </summary>
    public IFiscal Fiscal { get; }

    /// <summary>
    ///   Gets the <see cref="IFiscalDevice"/> object that represents an actual communication thread and is a target for direct
    ///   developer contact and interaction.
    /// </summary>
    public IFiscalDevice Device { get; }
  }
}
