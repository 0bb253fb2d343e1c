using WellaLio.API.DTOs;
using WellaLio.API.DTOs.Queries;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Diagnostics;
using Swashbuckle.AspNetCore.Annotations;
using Swashbuckle.AspNetCore.Filters;

namespace WellaLio.API.Controllers
{
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/v{version:apiVersion}/queue")]
    [Produces("application/json")]
    public sealed class QueueController : Controller
    {
        private readonly Client _client;

        #region Constructors
        public QueueController(IClientProvider clientProvider)
        {
            // Guard throws ArgumentNullException for a null provider.
            Guard.IsNotNull(clientProvider, nameof(clientProvider));
            _client = clientProvider.GetClient();
        }
        #endregion Constructors

        /// <summary>
        /// Vráti zoznam správ čakajúcich na spracovanie.
        /// </summary>
        /// <remarks>
        /// Pre získanie samotých dátových správ z fronty použite GET požiadavku.
        /// Ak si želáte získať iba počet týchto správ, použite HEAD požiadavku
        /// - telo odpovede je v tomto prípade prázdne, návratový HTTP status kód je 204 a v odpovedi sa
        /// nachádza hlavička 'Content-Range' s počtom správ.
        /// </remarks>
        /// <response code="200">Zoznam správ sa úspešne načítal.</response>
        /// <response code="204">Vráti informáciu iba o počte správ v hlavičke 'Content-Range' v odpovedi.</response>
        [HttpHead("items/unprocessed")]
        [HttpGet("items/unprocessed")]
        [ProducesResponseType(typeof(IReadOnlyList<RegisterTokenDTO>), StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesErrorResponseType(typeof(ProblemDetails))]
        [SwaggerResponseExample(StatusCodes.Status200OK, typeof(Examples.QueueControllerExamples.GetAllExample))]
        [SwaggerOperation(null, "Pre získanie samotých dátových správ z fronty použite GET požiadavku. Ak si želáte získať iba počet týchto správ, použite HEAD požiadavku - telo odpovede je v tomto prípade prázdne, návratový HTTP status kód je 204 a v odpovedi sa nachádza hlavička 'Content-Range' s počtom správ.")]
        public async Task<ActionResult<IReadOnlyList<RegisterTokenDTO>>> GetUnprocessedItems([FromQuery] RegisterTokenFilterDTO filter,
            [FromQuery] [ModelBinder] Pagination? pagination, CancellationToken cancellationToken)
        {
            if (filter is null)
                throw new System.ArgumentNullException(nameof(filter));

            // A missing pagination query means no paging: the whole filtered set is returned and
            // counted.
            var paginationOrDefault = pagination ?? Pagination.All;
            var filterTemp = filter.ToRegisterTokenFilter();
            // The caller's state filter is always overwritten, so this endpoint can never return
            // completed items whatever the query asks for.
            filterTemp.State = RegisterTokenFilterState.Unprocessed; // vynútenie filtra nie-spracované
            var query = new RegisterTokenQuery(filterTemp, paginationOrDefault);

            // The queue must be initialized before it is read; Filter runs against _client.Queue
            // only after this await completes.
            await _client.InitializeQueueAsync(cancellationToken).ConfigureAwait(false);
            var queue = _client.Queue.Filter(query);

            // The Content-Range header is set before the HEAD check so both GET and HEAD carry the
            // total count of matching items, not just the page size.
            Response.Headers.AddContentRange(paginationOrDefault, queue.TotalCount);

            // HEAD stops here with 204 and no body, so the DTO projection below is skipped.
            if (Request.Method == HttpMethods.Head)
                return NoContent();

            // Ok wraps the list: a value of an interface type does not convert to the declared
            // ActionResult type by itself.
            return Ok(queue.Select(i => new RegisterTokenDTO(i)).ToReadOnlyCollection());
        }
    }
}
