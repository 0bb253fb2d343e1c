using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.Portos.API.Core.DTOs.Queries;

namespace CyroRex.mPOS.ApiClient
{
    /// <summary>
    /// Wraps the device endpoints; devices are addressed by device name.
    /// </summary>
    public sealed class DeviceApiClient
    {
        private readonly IPortosApiClient api;

        #region Constructors

        /// <summary>
        /// Only created inside this library, where it shares one IPortosApiClient with the other
        /// clients.
        /// </summary>
        internal DeviceApiClient(IPortosApiClient api)
        {
            this.api = api;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets a collection of DeviceDtos as a page.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>A page with the Device collection and their cursors.</returns>
        public Task<QueryResultDto<DeviceDto>> GetAll(CancellationToken cancellationToken)
        {
            // A default DeviceQuery fetches the first page with the server's default options.
            return GetAll(new DeviceQuery(), cancellationToken);
        }

        /// <summary>
        /// Gets a collection of DeviceDtos as a page.
        /// </summary>
        /// <param name="query">The query options.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>A page with the Device collection and their cursors.</returns>
        public Task<QueryResultDto<DeviceDto>> GetAll(DeviceQuery query, CancellationToken cancellationToken)
        {
            // The query options become part of the list URL; paging cursors come back in the
            // result.
            var url = Helpers.ApiUrlHelper.GetResourcesUrl("api/v1/devices", query);

            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<QueryResultDto<DeviceDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Gets a Device by the `id`.
        /// </summary>
        /// <param name="deviceName">The deviceName of the Device to fetch.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The Device that matches the deviceName.</returns>
        public Task<DeviceDto> Get(string deviceName, CancellationToken cancellationToken)
        {
            // The device name is the key: a null or empty value throws before any request is sent.
            if (string.IsNullOrEmpty(deviceName))
            {
                throw new ArgumentNullException(nameof(deviceName));
            }

            // The device name fills the {id} slot of the device URL.
            var url = GetDeviceUrl(deviceName);

            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<DeviceDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Creates a Device.
        /// </summary>
        /// <param name="device">The Device to create.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The created Device.</returns>
        public Task<DeviceDto> Create(DeviceDto device, CancellationToken cancellationToken)
        {
            // Only the body is checked for null; field rules are left to the server.
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // Create posts to the collection URL; the name travels inside the DTO.
            return api.CreatePostRequest("api/v1/devices", device)
                .SetAuthorize()
                .SendAsync<DeviceDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Updates a Device.
        /// </summary>
        /// <param name="deviceName">The Device deviceName to update.</param>
        /// <param name="device">The new Device.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The updated Device.</returns>
        public Task<DeviceDto> Update(string deviceName, DeviceDto device, CancellationToken cancellationToken)
        {
            // Both the device name and the body are required; either being missing throws before
            // any request is sent.
            if (string.IsNullOrEmpty(deviceName))
            {
                throw new ArgumentNullException(nameof(deviceName));
            }

            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            var url = GetDeviceUrl(deviceName);

            // The DTO is sent as the PUT body to the device's URL, and the stored device is
            // returned.
            return api.CreatePutRequest(url, device)
                .SetAuthorize()
                .SendAsync<DeviceDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Deletes a Device.
        /// </summary>
        /// <param name="deviceName">The deviceName of the Device to delete.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The deleted Device.</returns>
        public Task<DeviceDto> Delete(string deviceName, CancellationToken cancellationToken)
        {
            // Same device name rule as Get.
            if (string.IsNullOrEmpty(deviceName))
            {
                throw new ArgumentNullException(nameof(deviceName));
            }

            var url = GetDeviceUrl(deviceName);

            // The server returns the deleted device.
            return api.CreateDeleteRequest(url)
                .SetAuthorize()
                .SendAsync<DeviceDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Checks the name again, so this helper also rejects empty values from any other caller.
        /// </summary>
        private static string GetDeviceUrl(string deviceName)
        {
            if (string.IsNullOrEmpty(deviceName))
            {
                throw new ArgumentNullException(nameof(deviceName));
            }

            // Fills {id} with the device name, for example "till1" gives api/v1/devices/till1.
            return Helpers.ApiUrlHelper.GetResourceUrl("api/v1/devices/{id}", deviceName);
        }

        #endregion
    }
}
