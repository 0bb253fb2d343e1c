using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Collections.Extensions;
using CyroRex.Data.Storage;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.FiscalManager.Resources;
using CyroRex.Common.Extensions;
using Nito.AsyncEx;

namespace CyroRex.mPOS.Fiscals
{
  /// <summary>
  ///   Represents a thread-safe implementation of the <see cref="IFiscalDeviceProvider" /> interface.
  ///   This class is used mostly for on demand creation of instances of <see cref="IFiscalDevice" />
  ///   through a database-driven catalog of <see cref="IFiscal" /> objects.
  /// </summary>
  /// <seealso cref="IFiscalDeviceProvider" />
  public sealed class FiscalDeviceProvider : IFiscalDeviceProvider
  {
    /// <summary>
    /// Serializes lookup, creation, initialization and detaching, so a fiscal name is never created
    /// twice concurrently and a device is not disposed while it is being set up. AsyncLock is used
    /// because the protected work awaits I/O.
    /// </summary>
    private readonly AsyncLock fiscalDeviceCatalogLock;
    private readonly IFiscalRepository fiscalRepository;

    /// <summary>
    ///   Initializes a new instance of the <see cref="FiscalDeviceProvider" /> class.
    /// </summary>
    /// <param name="fiscalRepository">The fiscal repository.</param>
    /// <exception cref="ArgumentNullException">fiscalRepository</exception>
    public FiscalDeviceProvider(IFiscalRepository fiscalRepository)
    {
      this.Initializers = new FiscalDeviceInitializerManager();
      this.FiscalInfoCatalog = new FiscalInfoCatalog();
      this.Factories = new FiscalDeviceFactoryManager();
      this.fiscalDeviceCatalogLock = new AsyncLock();
      // The provider subscribes to repository changes for its whole lifetime and never
      // unsubscribes, so the repository keeps this instance reachable. The cast requires the
      // repository to also implement IRepository, otherwise construction throws
      // InvalidCastException.
      this.fiscalRepository = fiscalRepository ?? throw new ArgumentNullException(nameof(fiscalRepository));
      ((IRepository)fiscalRepository).DataStoreChanged += this.FiscalDataStoreChanged;
    }

    private FiscalInfoCatalog FiscalInfoCatalog { get; }

    /// <summary>
    ///   Gets the <see cref="IFiscalDeviceFactory" /> manager component that is used for
    ///   the creation of new instances of the <see cref="IFiscalDevice" /> interface.
    /// </summary>
    public IFiscalDeviceFactoryManager Factories { get; }

    /// <summary>
    ///   Gets the <see cref="IFiscalDeviceInitializer" /> manager component, used to gather a given implementation of
    ///   <see cref="IFiscalDeviceInitializer" /> and provide the ability to initiate them when a creation request is made.
    /// </summary>
    public IFiscalDeviceInitializerManager Initializers { get; }

    /// <summary>
    ///   Gets a read-only collection of all fiscals currently attached to the provider.
    /// </summary>
    public IReadOnlyCollection<IFiscal> Fiscals => this.FiscalInfoCatalog.Select(i => i.Fiscal).ToReadOnlyCollection();

    /// <summary>
    ///   Asynchronous operation. Gets an instance of <see cref="IFiscalDevice" /> interface that represents
    ///   a device or software that is programmed through the <see cref="IFiscalDevice" /> interface.
    /// </summary>
    /// <param name="fiscalName">The name of the fiscal as stored in the datasource.</param>
    /// <param name="cancellationToken">The optional system-wide cancellation abstraction.</param>
    /// <returns>
    ///   A task whose return type is <see cref="Task{T}" />.
    /// </returns>
    public async Task<IFiscalDevice> GetFiscalDeviceAsync(string fiscalName, CancellationToken cancellationToken)
    {
      // A cancelled token can stop the wait for the lock before any catalog work begins.
      using (await this.fiscalDeviceCatalogLock.LockAsync(cancellationToken))
      {
        FiscalInfo fiscalInfo = this.FiscalInfoCatalog.Find(fiscalName);

        if (fiscalInfo == null)
        {
          // The device is added to the catalog only after creation and every initializer succeed.
          // If any step throws, nothing is cached and the next call retries from scratch; the
          // device already created by the factory is disposed on that path.
          fiscalInfo = await this.CreateDevice(fiscalName, cancellationToken);
          try
          {
            await this.InitializeFiscalDevice(fiscalInfo, cancellationToken);
          }
          catch
          {
            fiscalInfo.Device.Dispose();
            throw;
          }
          this.FiscalInfoCatalog.Add(fiscalInfo);
        }

        return fiscalInfo.Device;
      }
    }

    private async Task InitializeFiscalDevice(FiscalInfo fiscalInfo, CancellationToken cancellationToken)
    {
      if (fiscalInfo == null)
        throw new ArgumentNullException(nameof(fiscalInfo));

      // Initializers run in registration order, one after another. The first exception stops the
      // remaining ones.
      var fiscalInitializers = this.Initializers.FindAll(fiscalInfo.Fiscal, fiscalInfo.Device);

      foreach (var fiscalInitializer in fiscalInitializers)
      {
        await fiscalInitializer.InitializeAsync(fiscalInfo.Fiscal, fiscalInfo.Device, cancellationToken);        
      }
    }

    /// <summary>
    ///   Detaches the specified fiscal by closing the <see cref="IFiscalDevice" /> associated with it
    ///   and removing the fiscal from the current catalog.
    /// </summary>
    /// <param name="fiscalName">The name of the fiscal device to detach.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>
    ///   A task whose return type is <see cref="Task{T}" />.
    /// </returns>
    public async Task DetachFiscalDevice(string fiscalName, CancellationToken cancellationToken)
    {
      using (await this.fiscalDeviceCatalogLock.LockAsync(cancellationToken))
      {
        // An unknown name is not an error; the call does nothing.
        if (this.FiscalInfoCatalog.Remove(fiscalName, out var fiscalInfo))
        {
          fiscalInfo.Device.Dispose();
        }
      }
    }

    /// <summary>
    ///   Detaches the all fiscal devices by closing the <see cref="IFiscalDevice" /> objects associated with each fiscal
    ///   and removing the fiscals from the current catalog.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>
    ///   A task whose return type is <see cref="Task{T}" />.
    /// </returns>
    public async Task DetachAllFiscalDevices(CancellationToken cancellationToken)
    {
      using (await this.fiscalDeviceCatalogLock.LockAsync(cancellationToken))
      {
        // Names are copied to an array first because Remove changes the list that the lazy
        // FiscalNames query reads from.
        foreach (var fiscalName in this.FiscalInfoCatalog.FiscalNames.ToArray())
          if (this.FiscalInfoCatalog.Remove(fiscalName, out var fiscalInfo))
            fiscalInfo.Device.Dispose();
      }
    }

    private async Task<FiscalInfo> CreateDevice(string fiscalName, CancellationToken cancellationToken)
    {
      // Null and empty names are both rejected before any repository call.
      if (String.IsNullOrEmpty(fiscalName))
        throw new ArgumentException(Messages.FiscalNameCanNotBeEmpty, nameof(fiscalName));

      var fiscal = await this.fiscalRepository.GetByName(fiscalName, cancellationToken);

      if (fiscal == null)
        throw new InvalidOperationException(Messages.FiscalDoesNotExistFormat.FormatWith(fiscalName));

      // A stored but inactive fiscal is never attached, even if a factory could create it.
      if (!fiscal.IsActive)
        throw new InvalidOperationException(Messages.FiscalIsNotActiveFormat.FormatWith(fiscalName));

      return await this.CreateDevice(fiscal, cancellationToken);
    }

    private async Task<FiscalInfo> CreateDevice(IFiscal fiscal, CancellationToken cancellationToken)
    {
      if (fiscal == null)
        throw new ArgumentNullException(nameof(fiscal));

      // Checked before the synchronous factory lookup, so a cancelled request fails without
      // touching any factory.
      cancellationToken.ThrowIfCancellationRequested();
      var factory = this.Factories.FindFactoryOrDefault(fiscal);

      if (factory == null)
        throw new NotSupportedException(Messages.FiscalTypeNotSupportedFormat.FormatWith(fiscal.Type));

      IFiscalDevice fiscalDevice = null;
      string fiscalDKP;

      try
      {
        fiscalDevice = await factory.Create(fiscal, cancellationToken);
        fiscalDKP = await fiscalDevice.GetCashRegisterCodeAsync(cancellationToken);
      }
      catch (Exception e)
      {
        // Any failure in creating the device or reading its code is wrapped, including
        // cancellation, so callers see an InvalidOperationException whose inner exception is the
        // original one.
        fiscalDevice?.Dispose();
        throw new InvalidOperationException(String.Format(Messages.FiscalInitializationFailedFormat, fiscal.Name) + " " + e.Message, e);
      }

      // Ordinal string comparison: a device whose reported cash-register code differs from the
      // stored DKP in any way, case included, is rejected. The created device is disposed when
      // this check fails.
      if (fiscal.DKP != fiscalDKP)
      {
        fiscalDevice.Dispose();
        throw new InvalidOperationException(Messages.DKPMismatchFormat.FormatWith(fiscal.DKP, fiscalDKP));
      }

      return new FiscalInfo(fiscal, fiscalDevice);
    }

    private void FiscalDataStoreChanged(object sender, DataStoreChangedEventArgs e)
    {
      switch (e.Action)
      {
        case DataStoreChangeAction.Insert:
        case DataStoreChangeAction.Replace:
          foreach (string fiscalName in e.ResourceIdentifiers)
          {
            // Detach runs on the thread pool with no cancellation, so the event handler never
            // blocks on the async lock. Exceptions from the detach are not observed. A changed
            // record drops the cached device, so the next GetFiscalDeviceAsync rebuilds it from
            // the new data.
            _ = Task.Run(() => this.DetachFiscalDevice(fiscalName, CancellationToken.None));
          }
          break;
        case DataStoreChangeAction.Truncate:
          // Truncate removes every record, so every cached device is closed. Actions not listed
          // here leave the cache untouched.
          _ = Task.Run(() => DetachAllFiscalDevices(CancellationToken.None));
          break;
      }
    }
  }
}
