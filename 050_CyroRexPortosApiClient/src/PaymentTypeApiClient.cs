/*
 * Exposes the payment type resource of the Portos HTTP API as typed async calls. Each call builds
 * a relative URL under api/v2/paymenttypes, creates a request of the matching verb on the injected
 * IPortosApiClient, marks it for authorization, sends it and passes the task through
 * EnsureResponseDataAsync. Single payment types are keyed by a byte number, which each method
 * turns into text inline rather than through a shared URL method, so no id check happens here. The
 * body-taking methods reject a null DTO before building anything.
 */
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.ApiClient.Helpers;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models.Queries;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.ApiClient;

public sealed class PaymentTypeApiClient
{
    private readonly IPortosApiClient api;

    internal PaymentTypeApiClient(IPortosApiClient api)
    {
        this.api = api ?? throw new ArgumentNullException(nameof(api));
    }

    public Task<QueryResultDto<PaymentTypeDto>> GetAllAsync(CancellationToken cancellationToken)
    {
        return GetAllAsync(new PaymentTypeQuery(), cancellationToken);
    }

    public Task<QueryResultDto<PaymentTypeDto>> GetAllAsync(PaymentTypeQuery query, CancellationToken cancellationToken)
    {
        if (query == null)
            throw new ArgumentNullException(nameof(query));

        var url = ApiUrlHelper.GetResourcesUrl("api/v2/paymenttypes", query);

        return api.CreateGetRequest(url)
                  .SetAuthorize()
                  .SendAsync<QueryResultDto<PaymentTypeDto>>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    /// <summary>
    /// A byte is always 0 to 255, so its decimal text, for example "12" for 12, needs no range or
    /// blank check before it fills the {id} slot.
    /// </summary>
    public Task<PaymentTypeDto> GetAsync(byte number, CancellationToken cancellationToken)
    {
        var url = ApiUrlHelper.GetResourceUrl("api/v2/paymenttypes/{id}", number.ToString());

        return api.CreateGetRequest(url)
                  .SetAuthorize()
                  .SendAsync<PaymentTypeDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<PaymentTypeDto> CreateAsync(PaymentTypeDto paymentType, CancellationToken cancellationToken)
    {
        if (paymentType == null)
            throw new ArgumentNullException(nameof(paymentType));

        return api.CreatePostRequest("api/v2/paymenttypes", paymentType)
                  .SetAuthorize()
                  .SendAsync<PaymentTypeDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    /// <summary>
    /// The number chooses the URL while the DTO becomes the PUT body; a null DTO throws
    /// synchronously, before any URL is built.
    /// </summary>
    public Task<PaymentTypeDto> UpdateAsync(byte number, PaymentTypeDto paymentType, CancellationToken cancellationToken)
    {
        if (paymentType == null)
            throw new ArgumentNullException(nameof(paymentType));

        var url = ApiUrlHelper.GetResourceUrl("api/v2/paymenttypes/{id}", number.ToString());

        return api.CreatePutRequest(url, paymentType)
                  .SetAuthorize()
                  .SendAsync<PaymentTypeDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<PaymentTypeDto> DeleteAsync(byte number, CancellationToken cancellationToken)
    {
        var url = ApiUrlHelper.GetResourceUrl("api/v2/paymenttypes/{id}", number.ToString());

        return api.CreateDeleteRequest(url)
                  .SetAuthorize()
                  .SendAsync<PaymentTypeDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }
}
