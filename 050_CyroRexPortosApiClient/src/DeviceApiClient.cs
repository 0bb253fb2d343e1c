using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.ApiClient.Helpers;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models.Queries;

namespace CyroRex.Portos.ApiClient;

/// <summary>
///     Represents a client for Portos Device API.
/// </summary>
public sealed class DeviceApiClient
{
    /// <summary>
    /// All requests go through this shared client, so this class keeps no HTTP state of its own.
    /// </summary>
    private readonly IPortosApiClient api;

    /// <summary>
    /// Instances are built only inside this assembly, and a null api fails here rather than on the
    /// first request.
    /// </summary>
    internal DeviceApiClient(IPortosApiClient api) => this.api = api ?? throw new ArgumentNullException(nameof(api));

    /// <summary>
    ///     Gets all registered devices.
    /// </summary>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the query result on completion.
    /// </returns>
    /// <inheritdoc cref="GetAllAsync(DeviceQuery, CancellationToken)" />
    public Task<QueryResultDto<DeviceDto>> GetAllAsync(CancellationToken cancellationToken)
        => GetAllAsync(new DeviceQuery(), cancellationToken);

    /// <summary>
    ///     Gets all registered devices that match the specified query options.
    /// </summary>
    /// <param name="query">The query options to match the queried devices.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the query result on completion.
    /// </returns>
    public Task<QueryResultDto<DeviceDto>> GetAllAsync(DeviceQuery query, CancellationToken cancellationToken)
    {
        // No null check on query here, unlike OrderApiClient, so a null query reaches the URL
        // helper as is.
        string requestUri = ApiUrlHelper.GetResourcesUrl("api/v2/devices", query);

        // Listing sends the authorization step before the request goes out.
        return
            api.CreateGetRequest(requestUri)
                .SetAuthorize()
                .SendAsync<QueryResultDto<DeviceDto>>(cancellationToken)
                .EnsureResponseDataAsync();
    }

    /// <summary>
    ///     Gets the specified device.
    /// </summary>
    /// <param name="deviceName">The name of the requested device.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the device on completion.
    /// </returns>
    /// <exception cref="ArgumentException">
    ///     <paramref name="deviceName" /> is <see langword="null" />, empty or contains only white spaces.
    /// </exception>
    public Task<DeviceDto?> GetAsync(string deviceName, CancellationToken cancellationToken)
    {
        // Blank names are rejected before any URL is built, so no request is sent for them.
        if (string.IsNullOrWhiteSpace(deviceName))
            throw new ArgumentException(
                $"'{nameof(deviceName)}' cannot be null or whitespace", nameof(deviceName));

        // GetDeviceUrl checks the name again, which keeps that helper correct when it is called on
        // its own.
        string requestUri = GetDeviceUrl(deviceName);

        // This read sends the authorization step, like every other device call.
        return
            api.CreateGetRequest(requestUri)
                .SetAuthorize()
                .SendAsync<DeviceDto>(cancellationToken)
                .EnsureResponseDataAsync();
    }

    /// <summary>
    ///     Creates a new device.
    /// </summary>
    /// <param name="device">The device to create.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the created device on completion.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <paramref name="device" /> is <see langword="null" />.
    /// </exception>
    public Task<DeviceDto?> CreateAsync(DeviceDto device, CancellationToken cancellationToken)
    {
        // A null body is rejected here instead of being serialized and sent.
        if (device is null)
            throw new ArgumentNullException(nameof(device));

        // The server's response is returned as the created device, so any values the server fills
        // in come back to the caller.
        return
            api.CreatePostRequest("api/v2/devices", device)
                .SetAuthorize()
                .SendAsync<DeviceDto>(cancellationToken)
                .EnsureResponseDataAsync();
    }

    /// <summary>
    ///     Updates the specified device.
    /// </summary>
    /// <param name="deviceName">The name of the device to update.</param>
    /// <param name="device">The device changed data.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the updated device on completion.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <paramref name="device" /> is <see langword="null" />.
    /// </exception>
    /// <exception cref="ArgumentException">
    ///     <paramref name="deviceName" /> is <see langword="null" />, empty or contains only white spaces.
    /// </exception>
    public Task<DeviceDto?> UpdateAsync(string deviceName, DeviceDto device, CancellationToken cancellationToken)
    {
        // The name is checked before the body, so a blank name is reported even when the device is
        // also null.
        if (string.IsNullOrWhiteSpace(deviceName))
            throw new ArgumentException(
                $"'{nameof(deviceName)}' cannot be null or whitespace", nameof(deviceName));

        if (device is null)
            throw new ArgumentNullException(nameof(device));

        string requestUri = GetDeviceUrl(deviceName);

        // The name in the URL picks the device to update; the body holds the changed data.
        return
            api.CreatePutRequest(requestUri, device)
                .SetAuthorize()
                .SendAsync<DeviceDto>(cancellationToken)
                .EnsureResponseDataAsync();
    }

    /// <summary>
    ///     Removes the specified device.
    /// </summary>
    /// <param name="deviceName">The name of the device to remove.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the removed device on completion.
    /// </returns>
    /// <exception cref="ArgumentException">
    ///     <paramref name="deviceName" /> is <see langword="null" />, empty or contains only white spaces.
    /// </exception>
    public Task<DeviceDto?> DeleteAsync(string deviceName, CancellationToken cancellationToken)
    {
        // Blank names are rejected here as in GetAsync.
        if (string.IsNullOrWhiteSpace(deviceName))
            throw new ArgumentException(
                $"'{nameof(deviceName)}' cannot be null or whitespace", nameof(deviceName));

        string requestUri = GetDeviceUrl(deviceName);

        // DELETE still reads a body, and the removed device is returned from the response.
        return
            api.CreateDeleteRequest(requestUri)
                .SetAuthorize()
                .SendAsync<DeviceDto>(cancellationToken)
                .EnsureResponseDataAsync();
    }

    /// <summary>
    /// This is the single place that turns a device name into its resource URL for get, update and
    /// delete.
    /// </summary>
    private static string GetDeviceUrl(string deviceName)
    {
        // This repeats the callers' check so that no blank name can be put into the template.
        if (string.IsNullOrWhiteSpace(deviceName))
            throw new ArgumentException(
                $"'{nameof(deviceName)}' cannot be null or whitespace", nameof(deviceName));

        // The name fills the {id} slot, so the device name serves as its identifier in the path.
        return ApiUrlHelper.GetResourceUrl("api/v2/devices/{id}", deviceName);
    }
}
