using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Fiscals
{
  /// <summary>
  ///   Represents an interface for defining an initializer responsible for initializing
  ///   specific <see cref="IFiscalDevice"/> object.
  /// </summary>
  public interface IFiscalDeviceInitializer
  {
    /// <summary>
    ///   Determines whether the given <see cref="IFiscal"/> instance and the <see cref="IFiscalDevice"/> instance
    ///   are supported by the current <see cref="IFiscalDeviceInitializer" /> implementation.
    /// </summary>
    /// <param name="fiscal">The <see cref="IFiscal"/> instance to use as a source of initialization parameters.</param>
    /// <param name="fiscalDevice">The <see cref="IFiscalDevice"/> instance that will be initialized.</param>
    /// <returns>
    ///   true if the device can be initialized with the specified arguments; otherwise, false.
    /// </returns>
    bool CanInitialize(IFiscal fiscal, IFiscalDevice fiscalDevice);

    /// <summary>
    ///   Initializes the specified fiscal device.
    /// </summary>
    /// <param name="fiscal">The fiscal.</param>
    /// <param name="fiscalDevice">The fiscal device.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>
    ///   A task whose return type is <see cref="Task{T}" />.
    /// </returns>
    Task InitializeAsync(IFiscal fiscal, IFiscalDevice fiscalDevice, CancellationToken cancellationToken);
  }
}
