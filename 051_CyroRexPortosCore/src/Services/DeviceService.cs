using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Extensions;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Interfaces.Events;
using CyroRex.Portos.Core.Interfaces.Repositories;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Portos.Core.Resources;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Common.Extensions;
using static CyroRex.Portos.Core.Models.Security.IPrincipalExtensions;

namespace CyroRex.Portos.Core.Services;

/// <summary>
/// This class implements the <see cref="IDeviceService"/> interface.
/// </summary>
/// <seealso cref="NotificationServiceBase" />
/// <seealso cref="IDeviceService" />
public class DeviceService : NotificationServiceBase, IDeviceService
{
  private readonly IDeviceRepository devices;

  /// <summary>
  /// Initializes a new instance of the <see cref="DeviceService"/> class.
  /// </summary>
  /// <param name="eventAggregator">The event aggregator.</param>
  /// <param name="notificationService">The notification service.</param>
  /// <param name="deviceRepository">The instance that implements the <see cref="IDeviceRepository" /> interface.</param>
  /// <exception cref="System.ArgumentNullException">deviceRepository</exception>
  public DeviceService(IEventAggregator eventAggregator,
    INotificationService notificationService,
    IDeviceRepository deviceRepository)
    : base(eventAggregator, notificationService)
  {
    // All device reads and writes go through this repository; a null repository fails here at
    // construction instead of on first use.
    devices = deviceRepository ?? throw new ArgumentNullException(nameof(deviceRepository));
  }

  /// <summary>
  /// Gets all devices.
  /// </summary>
  /// <param name="user">The instance that implements the <see cref="IPortosPrincipal" /> interface.</param>
  /// <returns>
  /// IQueryable source with all devices.
  /// </returns>
  /// <exception cref="System.ArgumentNullException">user</exception>
  public IQueryable<Device> GetAll(PortosPrincipal user)
  {
    // Read operations only require a signed-in user; no specific role is checked.
    if (user == null) throw new ArgumentNullException(nameof(user));
    user.RequireAuthentication();

    // The repository itself is returned as the query source, so filtering and paging are applied
    // by the caller against the repository.
    return devices;
  }

  /// <summary>
  /// Asynchronously gets all devices.
  /// </summary>
  /// <param name="user">The instance that implements the <see cref="IPortosPrincipal" /> interface.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>
  /// List of devices.
  /// </returns>
  /// <exception cref="System.ArgumentNullException">user</exception>
  public Task<Device[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
  {
    if (user == null) throw new ArgumentNullException(nameof(user));
    user.RequireAuthentication();

    return devices.GetAll(cancellationToken);
  }

  /// <summary>
  /// Gets devices based on the specified query.
  /// </summary>
  /// <param name="user">The instance that implements the <see cref="IPortosPrincipal" /> interface.</param>
  /// <param name="query">The <see cref="DeviceQuery" /> instance with parameters used for selecting devices.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>
  /// Query result that contains list of devices.
  /// </returns>
  /// <exception cref="System.ArgumentNullException">user</exception>
  public Task<IQueryResult<Device>> GetAll(PortosPrincipal user, DeviceQuery query, CancellationToken cancellationToken)
  {
    if (user == null) throw new ArgumentNullException(nameof(user));
    user.RequireAuthentication();

    return devices.GetAll(query, cancellationToken);
  }

  /// <summary>
  /// Asynchronously gets the number of devices.
  /// </summary>
  /// <param name="user">The instance that implements the <see cref="IPortosPrincipal" /> interface.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>
  /// <see cref="Task{TResult}" /> representing the result of an asynchronous operation. The value is device count.
  /// </returns>
  /// <exception cref="System.ArgumentNullException">user</exception>
  public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
  {
    if (user == null) throw new ArgumentNullException(nameof(user));
    user.RequireAuthentication();

    return devices.Count(cancellationToken);
  }

  /// <summary>
  /// Asynchronously gets the number of devices.
  /// </summary>
  /// <param name="user">The instance that implements the <see cref="IPortosPrincipal" /> interface.</param>
  /// <param name="filter">The <see cref="DeviceQueryFilter" /> instance with filter used to count devices.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>
  /// <see cref="Task{TResult}" /> representing the result of an asynchronous operation. The value is device count.
  /// </returns>
  /// <exception cref="System.ArgumentNullException">user</exception>
  public Task<long> Count(PortosPrincipal user, DeviceQueryFilter filter, CancellationToken cancellationToken)
  {
    if (user == null) throw new ArgumentNullException(nameof(user));
    user.RequireAuthentication();

    return devices.Count(filter, cancellationToken);
  }

  /// <summary>
  /// Gets a device with the specified device name.
  /// </summary>
  /// <param name="user">The instance that implements the <see cref="IPortosPrincipal" /> interface.</param>
  /// <param name="deviceName">The name of the device.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>
  /// <see cref="Device" /> if there is a device registered with the specified name; otherwise <c>null</c>.
  /// </returns>
  /// <exception cref="ArgumentException">Parameter can not be null or empty. - deviceName</exception>
  public Task<Device> GetByName(PortosPrincipal user, string deviceName, CancellationToken cancellationToken)
  {
    if (user == null) throw new ArgumentNullException(nameof(user));
    // The name is checked before authentication, so a null or empty name fails with an argument
    // error whatever the caller's sign-in state.
    if (deviceName.IsNullOrEmpty()) throw new ArgumentException(ValidationMessages.NotEmpty, nameof(deviceName));
    user.RequireAuthentication();

    return devices.GetByName(deviceName, cancellationToken);
  }

  /// <summary>
  /// Creates the specified device.
  /// </summary>
  /// <param name="user">The instance that implements the <see cref="IPortosPrincipal" /> interface.</param>
  /// <param name="device">The instance of the <see cref="Device" /> class to create.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>
  /// <see cref="Task{TResult}" /> representing the result of an asynchronous operation.
  /// </returns>
  /// <exception cref="System.ArgumentNullException">
  /// user
  /// or
  /// device
  /// </exception>
  /// <exception cref="Common.Exceptions.ValidationException"></exception>
  public async Task<Device> Create(PortosPrincipal user, Device device, CancellationToken cancellationToken)
  {
    if (user == null) throw new ArgumentNullException(nameof(user));
    if (device == null) throw new ArgumentNullException(nameof(device));
    // Creating always requires DeviceCreate, even when a device with the same name already exists;
    // in that case the duplicate is reported by storage.
    user.RequireRole(Roles.DeviceCreate);

    // Validation happens after the role check, so an unauthorized caller gets an authorization
    // failure even for invalid input.
    device.ValidateAndThrow();

    try
    {
      device = await devices.Create(device, cancellationToken);
    }
    catch (Data.Storage.Exceptions.StorageDuplicateKeyException ex)
    {
      throw ex.ToValidationException();
    }

    // Events are raised only after the repository call returns, so a failed or duplicate create
    // never announces a device. The stored instance is announced, not the argument passed in.
    RaiseResourceCreatedEvent(user, device);
    await NotificationService.RaiseResourceCreatedAsync(user, device, cancellationToken);

    return device;
  }

  /// <summary>
  /// Updates or creates the specified device.
  /// </summary>
  /// <param name="user">The instance that implements the <see cref="IPortosPrincipal" /> interface.</param>
  /// <param name="device">The instance of the <see cref="Device" /> class to update or create.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>
  /// <see cref="Task{TResult}" /> representing the result of an asynchronous operation.
  /// </returns>
  /// <exception cref="ArgumentNullException">device
  /// or
  /// user</exception>
  /// <exception cref="Common.Exceptions.ValidationException"></exception>
  public async Task<Device> UpdateOrCreate(PortosPrincipal user, Device device, CancellationToken cancellationToken)
  {
    if (user == null) throw new ArgumentNullException(nameof(user));
    if (device == null) throw new ArgumentNullException(nameof(device));

    // Validation runs before the role check and the existence lookup, so malformed input fails
    // without touching the repository.
    device.ValidateAndThrow();

    // The existence check runs before the write so the required role matches the outcome: updating
    // an existing device needs DeviceUpdate, adding a new one needs DeviceCreate. A device with an
    // empty name is treated as new and skips the repository lookup. The check and the write are
    // separate calls, so the chosen role and change action reflect the state seen at lookup time.
    var deviceExists = !device.Name.IsNullOrEmpty() && await devices.ExistsByName(device.Name, cancellationToken);
    user.RequireRole(deviceExists ? Roles.DeviceUpdate : Roles.DeviceCreate);

    try
    {
      device = await devices.UpdateOrCreate(device, cancellationToken);
    }
    catch (Data.Storage.Exceptions.StorageDuplicateKeyException ex)
    {
      throw ex.ToValidationException();
    }

    // The change action comes from the lookup before the write, not from the repository result, so
    // listeners see Updated only when a device with this name already existed at that moment.
    var changeAction = deviceExists ? ResourceChangeAction.Updated : ResourceChangeAction.Created;

    // The in-process event is raised before the notification listeners are awaited; if
    // notification fails, the device is already stored and the event already raised.
    RaiseResourceChangedEvent(user, changeAction, device);
    await NotificationService.RaiseResourceChangedAsync(user, changeAction, device, cancellationToken);

    return device;
  }

  /// <summary>
  /// Deletes the device with the specified name.
  /// </summary>
  /// <param name="user">The instance that implements the <see cref="IPortosPrincipal" /> interface.</param>
  /// <param name="deviceName">The name of the device to delete.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>
  /// <see cref="Device" /> if there is a device registered with the specified name; otherwise, <c>null</c>.
  /// </returns>
  public async Task<Device> DeleteByName(PortosPrincipal user, string deviceName, CancellationToken cancellationToken)
  {
    if (user == null) throw new ArgumentNullException(nameof(user));
    // A null or empty name is rejected before the role check and before any repository call.
    if (deviceName.IsNullOrEmpty()) throw new ArgumentException(ValidationMessages.NotEmpty, nameof(deviceName));
    user.RequireRole(Roles.DeviceDelete);

    var device = await devices.DeleteByName(deviceName, cancellationToken);

    // The repository returns null when no device has this name; in that case nothing is announced
    // and null is passed back to the caller.
    if (device != null)
    {
      RaiseResourceDeletedEvent(user, device);
      await NotificationService.RaiseResourceDeletedAsync(user, device, cancellationToken);
    }

    return device;
  }
}
