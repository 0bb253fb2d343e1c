using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Fiscals
{
  /// <summary>
  ///   Represents a simple factory for the creation of <see cref="IFiscalDevice"/> instances.
  /// </summary>
  public interface IFiscalDeviceFactory
  {
    /// <summary>
    ///   Determines whether the current factory instance can create a <see cref="IFiscalDevice"/>
    ///   from the given <see cref="IFiscal"/> instance.
    /// </summary>
    /// <param name="fiscal">The <see cref="IFiscal"/> instance providing the source for the creation of the new device.</param>
    /// <returns>
    ///   true if the <see cref="IFiscal"/> instance can be defined by the current <see cref="IFiscalDeviceFactory"/>;
    ///   otherwise, false.
    /// </returns>
    bool CanCreate(IFiscal fiscal);


    /// <summary>
    ///   Creates a new instance of <see cref="IFiscalDevice"/> interface based on the definition stored in the specified
    ///   <see cref="IFiscal" /> instance.
    /// </summary>
    /// <param name="fiscal">The definition object containing the information, needed for instantiation of an <see cref="IFiscalDevice" /> instance.</param>
    /// <param name="cancellationToken">The optional system-wide cancellation abstraction.</param>
    /// <returns>
    ///   A task whose return type is <see cref="Task{T}" />.
    /// </returns>
    Task<IFiscalDevice> Create(IFiscal fiscal, CancellationToken cancellationToken);
  }
}
