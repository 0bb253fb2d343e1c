/*
 * Reads device storage details and submits receipt registration records, with every public method
 * first taking the shared async Lock so device access is serialized. All but the storage-info read
 * then open a DeviceSession, whose Storage object caches product info and an initialization flag.
 * Initialization runs its steps only while that flag is unset, and a registration request raises
 * RegistrationRequestChanged only after the lock and session are released.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using App.ValidationRules;
using Messages;
using Microsoft.Extensions.Logging;
using WellaLio;
using Utilities;
using WellaLio.Core.Services;
using WellaLio.Core.Data;
using IPrinterStatusProvider = Utilities.IPrinterStatusProvider;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace Storage
{
  internal abstract partial class CashRegisterDevice
    : IRecordRepository, IIdentityRecordStore, ICertificateStore, IConnectionProvider,
      IPrinterStatusProvider, IPrinterStatusRepository, IDisposable
  {
    /// <summary>
    /// Holds the lock but opens no session; a failure is logged and rethrown unchanged, so callers
    /// still see the original exception.
    /// </summary>
    public async Task<StorageInfo> GetStorageInfoAsync(CancellationToken token)
    {
      using var locker = await Lock.AcquireAsync(token).ConfigureAwait(false);

      try
      {
        return await Memory.GetStorageInfoAsync(token).ConfigureAwait(false);
      }
      catch (Exception exception)
      {
        Logger.LogError(exception, Strings.GetTableString2605());

        throw;
      }
    }
    
    public async Task<ProductId> GetProductIdAsync(CancellationToken token)
    {
      using var locker = await Lock.AcquireAsync(token).ConfigureAwait(false);

      using var session = await OpenSessionAsync(token).ConfigureAwait(false);
          
      return (ProductId)await ReadStorageProductInfoAsync(session, token).ConfigureAwait(false);
    }
    
    /// <summary>
    /// Returns the product info cached on the session's storage when present; otherwise reads
    /// storage info from Memory, caches its Product there and returns it, so a later call skips the
    /// memory read unless that Product was null.
    /// </summary>
    private async Task<StorageProductInfo> ReadStorageProductInfoAsync(DeviceSession session, CancellationToken token)
    {
      var storageProductInfo = session.Storage.StorageProductInfo;
        
      if (storageProductInfo is not null)
        return storageProductInfo;

      var storageInfo = await Memory.GetStorageInfoAsync(token).ConfigureAwait(false);
          
      return session.Storage.StorageProductInfo = storageInfo.Product;
    }
    
    /// <summary>
    /// Takes no lock or token itself and relies on the session it is given.
    /// </summary>
    private async Task<string> GetRegistrationFingerprintAsync(DeviceSession session)
    {
      var tracker = await LoadRegistrationHashes(session).ConfigureAwait(false);

      return tracker.GetFingerprint();
    }
    
    public async Task InitializeAsync(CancellationToken token)
    {
      using var locker = await Lock.AcquireAsync(token).ConfigureAwait(false);

      using var session = await OpenSessionAsync(token).ConfigureAwait(false);

      // The flag is set only after all three steps succeed; if any step throws, it stays false and
      // the next call repeats every step.
      if (!session.Storage.IsInitialized)
      {
        await FlushScope(session).ConfigureAwait(false);

        await LoadStorageProductInfo(session).ConfigureAwait(false);

        await VerifySessionAsync(session).ConfigureAwait(false);

        session.Storage.IsInitialized = true;
      }
    }
    
    public async Task SubmitReceiptRegistrationAsync(ReceiptRegistrationRequestRecord record, CancellationToken token)
    {
      // The scoped blocks release the session and lock before the event fires, so handlers run
      // outside the lock, and only after ReadRecord succeeds.
      using (await Lock.AcquireAsync(token).ConfigureAwait(false))
      using (var session = await OpenSessionAsync(token).ConfigureAwait(false))
      {
        await ReadRecord(session, record).ConfigureAwait(false);
      }

      RegistrationRequestChanged?.Invoke(this, record);
    }
    
    /// <summary>
    /// Unlike the request path, a response raises no event.
    /// </summary>
    public async Task SubmitReceiptRegistrationResponseAsync(ReceiptRegistrationResponseRecord record, CancellationToken token)
    {
      using var locker = await Lock.AcquireAsync(token).ConfigureAwait(false);

      using var session = await OpenSessionAsync(token).ConfigureAwait(false);

      await ReadRecord(session, record).ConfigureAwait(false);
    }
  }
}
