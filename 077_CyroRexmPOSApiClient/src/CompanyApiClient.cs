using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.Portos.API.Core.DTOs.Queries;

namespace CyroRex.mPOS.ApiClient
{
    /// <summary>
    /// Wraps the company endpoints; every call is authorized and returns the response data.
    /// </summary>
    public sealed class CompanyApiClient
    {
        private readonly IPortosApiClient api;

        #region Constructors

        /// <summary>
        /// Only created inside this library, where it shares one IPortosApiClient with the other
        /// clients.
        /// </summary>
        internal CompanyApiClient(IPortosApiClient api)
        {
            this.api = api;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets a collection of CompanyDtos as a page.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>A page with the Company collection and their cursors.</returns>
        public Task<QueryResultDto<CompanyDto>> GetAll(CancellationToken cancellationToken)
        {
            // A default CompanyQuery fetches the first page with the server's default options.
            return GetAll(new CompanyQuery(), cancellationToken);
        }

        /// <summary>
        /// Gets a collection of CompanyDtos as a page.
        /// </summary>
        /// <param name="query">The query options.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>A page with the Company collection and their cursors.</returns>
        public Task<QueryResultDto<CompanyDto>> GetAll(CompanyQuery query, CancellationToken cancellationToken)
        {
            // A null query throws here rather than producing a broken list URL.
            if (query == null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            // The query options become part of the list URL; paging cursors come back in the
            // result.
            var url = Helpers.ApiUrlHelper.GetResourcesUrl("api/v1/companies", query);

            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<QueryResultDto<CompanyDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Gets a Company by the `id`.
        /// </summary>
        /// <param name="id">The Id of the Company to fetch.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The Company that matches the Id.</returns>
        public Task<CompanyDto> Get(string id, CancellationToken cancellationToken)
        {
            // A null or empty id is rejected before any request goes out.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(nameof(id));
            }

            // Puts the id into the resource URL shared by Get, Update and Delete.
            var url = GetCompanyUrl(id);

            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<CompanyDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Creates a Company.
        /// </summary>
        /// <param name="company">The Company to create.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The created Company.</returns>
        public Task<CompanyDto> Create(CompanyDto company, CancellationToken cancellationToken)
        {
            // Only the body is checked for null; field rules are left to the server.
            if (company == null)
            {
                throw new ArgumentNullException(nameof(company));
            }

            // Create posts to the collection URL; the single-resource URL is used only for
            // existing companies.
            return api.CreatePostRequest("api/v1/companies", company)
                .SetAuthorize()
                .SendAsync<CompanyDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Updates a Company.
        /// </summary>
        /// <param name="id">The Company id to update.</param>
        /// <param name="company">The new Company.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The updated Company.</returns>
        public Task<CompanyDto> Update(string id, CompanyDto company, CancellationToken cancellationToken)
        {
            // Only the id is checked here; the body goes to the server as it is.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(nameof(id));
            }

            var url = GetCompanyUrl(id);

            // The DTO is sent as the PUT body; the server returns the stored result.
            return api.CreatePutRequest(url, company)
                .SetAuthorize()
                .SendAsync<CompanyDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Deletes a Company.
        /// </summary>
        /// <param name="id">The Id of the Company to delete.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The deleted Company.</returns>
        public Task<CompanyDto> Delete(string id, CancellationToken cancellationToken)
        {
            // Same id rule as Get, so an empty id never reaches the collection URL.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(nameof(id));
            }

            var url = GetCompanyUrl(id);

            // The server returns the deleted company.
            return api.CreateDeleteRequest(url)
                .SetAuthorize()
                .SendAsync<CompanyDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Checks the id a second time, so any future caller of this helper is covered as well.
        /// </summary>
        private static string GetCompanyUrl(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(nameof(id));
            }

            // Fills {id} in the template, for example id "42" gives api/v1/companies/42.
            return Helpers.ApiUrlHelper.GetResourceUrl("api/v1/companies/{id}", id);
        }

        #endregion
    }
}
