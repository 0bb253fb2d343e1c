using CommunityToolkit.Diagnostics;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using WellaLio.API.Configuration;
using Microsoft.AspNetCore.Http;
using WellaLio.API.DTOs;
using WellaLio.API.DTOs.Queries;
using System.Collections.ObjectModel;

namespace WellaLio.API.Controllers;

/// <summary>
///     Represents api controller which provides CRUD operations on <see cref="WellaLio.Identity"/>s.
/// </summary>
[ApiVersion("1.0")]
[ApiController]
[Produces("application/json")]
[Route("api/v{version:apiVersion}/identities")]
public sealed class IdentitiesController : ControllerBase
{
    #region Private fields
    private readonly Client _client;
    #endregion


    #region Initialization
    /// <summary>
    /// Initializes a new instance of the <see cref="IdentitiesController"/>.
    /// </summary>
    /// <param name="clientProvider">A client provider.</param>
    public IdentitiesController(IClientProvider clientProvider)
    {
        Guard.IsNotNull(clientProvider);

        _client = clientProvider.GetClient();
    }
    #endregion


    #region Get resource(s)
    /// <summary>
    ///     Gets a list of latest identities.
    /// </summary>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel HTTP request to retrieve all identities.</param>
    /// <returns>A list of latest identities.</returns>
    [HttpGet]
    [ProducesResponseType(typeof(IReadOnlyList<IdentityDTO>), StatusCodes.Status200OK)]
    [ProducesErrorResponseType(typeof(ProblemDetails))]
    public async Task<ActionResult<IReadOnlyList<IdentityDTO>>> GetAllIdentities(CancellationToken cancellationToken)
    {
        // The manager returns only the latest identities; an empty list is passed through as a 200
        // response with no items.
        IReadOnlyList<Identity> identities = await _client.IdentityManager
          .FindLatestIdentitiesAsync(cancellationToken)
          .ConfigureAwait(false);
        ReadOnlyCollection<IdentityDTO> result = identities
            .Select(i => new IdentityDTO(i))
            .ToReadOnlyCollection();

        return result;
    }


    /// <summary>
    ///     Gets a latest identity of <see cref="CashRegisterCode"/> in url path.
    /// </summary>
    /// <param name="filter">A fiter for latest identity.</param>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel HTTP request to retrieve a latest identity.</param>
    /// <returns>A latest identity.</returns>
    [HttpGet("{cashRegisterCode}")]
    [ProducesResponseType(typeof(IdentityDTO), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [ProducesErrorResponseType(typeof(ProblemDetails))]
    public async Task<ActionResult<IdentityDTO>> GetIdentity([FromRoute] CashRegisterCodeFilterDTO filter, CancellationToken cancellationToken)
    {
        // The filter is bound from the route value, so the cashRegisterCode route segment has to
        // match the filter property name for binding to fill it.
        Guard.IsNotNull(filter);

        try
        {
            // Unlike the certificate lookups, this manager call signals absence by throwing
            // instead of returning null, hence the try block.
            Identity identity = await _client.IdentityManager
              .GetLatestIdentityAsync(filter.CashRegisterCode, cancellationToken)
              .ConfigureAwait(false);
            var result = new IdentityDTO(identity);

            return result;
        }
        catch (IdentityNotFoundException)
        {
            // Only IdentityNotFoundException becomes 404; any other exception propagates to the
            // error pipeline.
            return NotFound();
        }
    }
    #endregion


    #region Add resource
    /// <summary>
    ///     Adds a new identity into garleLia identity store.
    /// </summary>
    /// <param name="identity">An identity to add.</param>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel HTTP request to retrieve add an identity to garleLia identity store.</param>
    /// <returns>Added identity.</returns>
    [HttpPost]
    [Consumes("application/json")]
    [ProducesResponseType(typeof(IdentityDTO), StatusCodes.Status200OK)]
    [ProducesErrorResponseType(typeof(ProblemDetails))]
    public async Task<ActionResult<IdentityDTO>> PostIdentity(IdentityDTO identity, CancellationToken cancellationToken)
    {
        // Thrown before ToIdentity, so a missing body never reaches the identity store.
        if (identity is null) throw new ArgumentNullException(nameof(identity));

        Identity subjectIdentity = identity.ToIdentity();
        await _client.IdentityManager
            .AddIdentityAsync(subjectIdentity, cancellationToken)
            .ConfigureAwait(false);
        // The response echoes the identity converted from the request, since AddIdentityAsync
        // returns nothing used here.
        var result = new IdentityDTO(subjectIdentity);

        return result;
    }
    #endregion
}
