/*
 * Looks up devices from the Portos API, where a device's name serves as its key, and maps DTOs to
 * Device models. Public methods pass private fetch delegates to the ManagerBase query and by-id
 * helpers. The cash-register lookup builds on the by-name lookup.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.POS.Modules.Api.Services.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;

using Prism.Events;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data {
    internal class DeviceManager : ManagerBase<Device>, IDeviceManager {
        private readonly IPortosClient portosClient;

        public DeviceManager(IPortosClient portosClient, IAuthManager authManager, IResourceNotificationClient notificationClient,
            IEventAggregator eventAggregator, ILoggerFactory loggerFactory)
            : base(CreateNotificationDataStoreOptions(), notificationClient, authManager, eventAggregator, loggerFactory) {
            this.portosClient = portosClient ?? throw new ArgumentNullException(nameof(portosClient));
        }

        private static NotificationDataStoreOptions CreateNotificationDataStoreOptions() {
            // This is the resource name for the notification data store handed to the base class.
            return new NotificationDataStoreOptions("devices");
        }

        public async Task<IQueryResult<Device>> GetAllAsync(DeviceQuery query, CancellationToken cancellationToken) {
            // The base-class helper is given GetAllAsyncDelegate to perform the actual fetch of a
            // page.
            return await GetAllAsync(query, GetAllAsyncDelegate, cancellationToken).ConfigureAwait(false);
        }

        private async Task<QueryResult<Device>> GetAllAsyncDelegate(DeviceQuery query, CancellationToken cancellationToken) {
            QueryResultDto<DeviceDto> queryResultDto = await portosClient.GetDevicesApi()
                .GetAllAsync(query, cancellationToken)
                .ConfigureAwait(false);

            // Each DeviceDto is mapped to a model, and the query and the server's total count are
            // kept.
            return queryResultDto.ToQueryResult(query, i => i.ToModel());
        }

        public async Task<IReadOnlyList<Device>> GetAllAsync(CancellationToken cancellationToken) {
            // A default query is used and only its Items are returned, so the total count is
            // discarded.
            return (await GetAllAsync(new DeviceQuery(), cancellationToken).ConfigureAwait(false)).Items;
        }

        public Task<Device> GetByNameAsync(string deviceName, CancellationToken cancellationToken) {
            // The device name is passed as the id to GetByIdAsync, which receives
            // GetByNameAsyncDelegate as its loader.
            return GetByIdAsync(deviceName, GetByNameAsyncDelegate, cancellationToken);
        }

        private async Task<Device> GetByNameAsyncDelegate(string deviceName, CancellationToken cancellationToken) {
            // A null, empty or whitespace name throws ArgumentException before the API is called.
            if(string.IsNullOrWhiteSpace(deviceName)) {
                throw new ArgumentException($"'{nameof(deviceName)}' cannot be null or whitespace", nameof(deviceName));
            }

            DeviceDto deviceDto = await portosClient.GetDevicesApi().GetAsync(deviceName, cancellationToken).ConfigureAwait(false);
            return deviceDto.ToModel();
        }

        public async Task<CashRegisterDevice> GetCashRegisterByNameAsync(string deviceName, CancellationToken token) {
            var device = await GetByNameAsync(deviceName, token).ConfigureAwait(false);
            // Any exception from the name lookup propagates before CashRegisterDevice.Create is
            // reached.
            return CashRegisterDevice.Create(device);
        }
    }
}
