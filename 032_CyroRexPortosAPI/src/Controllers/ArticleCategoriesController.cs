/*
 * Exposes article categories over REST, with each one addressed by its label. The route id is
 * URL-unescaped into that label and passed, together with the caller's Principal, to
 * IArticleCategoryService. Returned models are mapped to ArticleCategoryDto. A ValidationException
 * from the service becomes a 400 response that carries the model state. Create and update
 * responses build their Location URL through GetResourceUrl, which points back at Get.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using CyroRex.Data;
using CyroRex.Data.Extensions;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Services;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.API.Core.Extensions;
using CyroRex.Portos.API.Core.Models.Queries;
using CyroRex.Portos.API.Extensions;
using CyroRex.Portos.API.ModelBinders;
using CyroRex.Validation;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;

namespace CyroRex.Portos.API.Controllers
{
    /// <summary>
    /// Every action requires an authenticated caller. The same actions answer on both the
    /// unversioned path and the path that carries the API version.
    /// </summary>
    [Authorize]
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/[controller]")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [Produces("application/json")]
    public sealed class ArticleCategoriesController : CustomControllerBase
    {
        private readonly IMapper mapper;
        private readonly IArticleCategoryService articleCategoryService;

        /// <summary>
        /// A missing dependency fails when the controller is constructed, not later inside an
        /// action.
        /// </summary>
        public ArticleCategoriesController(IMapper mapper, IArticleCategoryService articleCategoryService)
            : base()
        {
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.articleCategoryService = articleCategoryService ?? throw new ArgumentNullException(nameof(articleCategoryService));
        }

        #region HTTP GET

        [HttpGet]
        [ProducesResponseType(typeof(QueryResultDto<ArticleCategoryDto>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(QueryCountResultDto), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetAll(
            [FromQuery(Name = "filter"), ModelBinder(typeof(QueryFilterModelBinder))] ArticleCategoryQueryFilter queryFilter,
            [FromQuery(Name = "include"), ModelBinder] IncludeOptionsDto includeOpts,
            [FromQuery(Name = "sort"), ModelBinder] SortOptionsDto sortOpts,
            [FromQuery(Name = "count"), ModelBinder] CountOptions countOpts,
            [FromQuery(Name = "pagination"), ModelBinder] Pagination pagination,
            CancellationToken cancellationToken)
        {
            // When the count option evaluates to true, only the number of filtered categories is
            // returned. Include and sort options are ignored, and pagination is passed through to
            // the count result.
            if (countOpts)
            {
                var count = await articleCategoryService.Count(Principal, queryFilter, cancellationToken);
                return Ok(QueryCountResultDto.Create(count, pagination));
            }

            // Include and sort options are converted from DTO terms to model terms with the
            // mapper. When either is absent, an empty options object is used, so the query never
            // receives null.
            var includeOptions = includeOpts?.ToModel<ArticleCategoryDto, mPOS.Core.Models.ArticleCategory>(mapper) ?? new IncludeOptions<mPOS.Core.Models.ArticleCategory>();
            var sortOptions = sortOpts?.ToModel<ArticleCategoryDto, mPOS.Core.Models.ArticleCategory>(mapper) ?? new SortOptions<mPOS.Core.Models.ArticleCategory>();

            var query = new ArticleCategoryQuery(sortOptions, includeOptions)
            {
                Filter = queryFilter,
                Pagination = pagination
            };

            // Each category in the query result is projected to its DTO while the result's other
            // data is kept.
            var queryResult = await articleCategoryService.GetAll(Principal, query, cancellationToken);
            var queryResultDto = queryResult
                .Project(ArticleCategoryDto.Create);

            return Ok(queryResultDto);
        }

        [HttpGet("{id}"), Consumes("application/json")]
        [ProducesResponseType(typeof(ArticleCategoryDto), StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        public async Task<IActionResult> Get(string id, CancellationToken cancellationToken)
        {
            // Labels may contain reserved characters, so the id arrives escaped. For example,
            // "Hot%20Drinks" becomes the label "Hot Drinks".
            var articleCategoryLabel = Uri.UnescapeDataString(id);
            var articleCategory = await articleCategoryService.GetByLabel(Principal, articleCategoryLabel, cancellationToken);

            // A null result means no category has that label, which gives a 404.
            if (articleCategory != null)
            {
                return Ok(ArticleCategoryDto.Create(articleCategory));
            }

            return NotFound();
        }

        #endregion

        #region HTTP POST

        [HttpPost, Consumes("application/json")]
        [ProducesResponseType(typeof(ArticleCategoryDto), StatusCodes.Status201Created)]
        [ProducesResponseType(typeof(HttpError), StatusCodes.Status400BadRequest)]
        public async Task<IActionResult> Post(ArticleCategoryDto articleCategoryDto, CancellationToken cancellationToken)
        {
            // A null body turns into a null model, which is still handed to the service.
            var articleCategory = articleCategoryDto?.ToModel();

            try
            {
                // Only validation failures are turned into a 400. Any other exception propagates.
                articleCategory = await articleCategoryService.Create(Principal, articleCategory, cancellationToken);
            }
            catch (ValidationException ex)
            {
                ModelState.AddModelErrors(nameof(articleCategoryDto), ex);
                return BadRequest(ModelState);
            }

            // The Location URL is built from the category the service returned, not from the
            // request body.
            var url = GetResourceUrl(articleCategory);
            articleCategoryDto = ArticleCategoryDto.Create(articleCategory);
            return Created(url, articleCategoryDto);
        }

        #endregion

        #region HTTP PUT

        [HttpPut("{id}"), Consumes("application/json")]
        [ProducesResponseType(typeof(ArticleCategoryDto), StatusCodes.Status201Created)]
        [ProducesResponseType(typeof(ArticleCategoryDto), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(HttpError), StatusCodes.Status400BadRequest)]
        public async Task<IActionResult> Put(string id, ArticleCategoryDto articleCategoryDto, CancellationToken cancellationToken)
        {
            var articleCategoryLabel = Uri.UnescapeDataString(id);
            var articleCategory = articleCategoryDto.ToModel();

            // The model's own errors are recorded under the DTO's name before anything is sent to
            // the service.
            ModelState.AddModelErrors(nameof(articleCategoryDto), articleCategory);

            // The label is the key and cannot be changed this way. A PUT to "Drinks" whose body
            // says "Beverages" is rejected with 400.
            if (articleCategory.Label != articleCategoryLabel)
                ModelState.AddReadOnlyMemberModelError(() => articleCategoryDto.Label);

            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            // This is captured before the service call, because the returned category may no
            // longer count as new. It decides between 201 Created and 200 OK.
            var isNew = articleCategory.IsNew();

            try
            {
                articleCategory = await articleCategoryService.UpdateOrCreate(Principal, articleCategory, cancellationToken);
            }
            catch (ValidationException ex)
            {
                ModelState.AddModelErrors(nameof(articleCategoryDto), ex);
                return BadRequest(ModelState);
            }

            articleCategoryDto = ArticleCategoryDto.Create(articleCategory);

            if (isNew)
                return Created(GetResourceUrl(articleCategory), articleCategoryDto);

            return Ok(articleCategoryDto);
        }

        #endregion

        #region HTTP DELETE

        [HttpDelete("{id}")]
        [ProducesResponseType(typeof(ArticleCategoryDto), StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        public async Task<IActionResult> Delete(string id, CancellationToken cancellationToken)
        {
            var articleCategoryLabel = Uri.UnescapeDataString(id);
            // The service returns the deleted category, or null when none matched, which gives a
            // 404.
            var articleCategory = await articleCategoryService.DeleteByLabel(Principal, articleCategoryLabel, cancellationToken);

            if (articleCategory != null)
            {
                return Ok(ArticleCategoryDto.Create(articleCategory));
            }

            return NotFound();
        }

        #endregion

        /// <summary>
        /// Builds the URL of the Get action for the category's id. A null resource throws
        /// immediately.
        /// </summary>
        private string GetResourceUrl(mPOS.Core.Models.ArticleCategory resource)
        {
            if (resource == null)
                throw new ArgumentNullException(nameof(resource));

            return Url.Action(nameof(Get), new { id = resource.GetId() });
        }
    }
}
