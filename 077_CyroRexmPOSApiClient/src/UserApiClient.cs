namespace CyroRex.mPOS.ApiClient
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using CyroRex.Collections;
    using CyroRex.mPOS.ApiClient;
    using CyroRex.mPOS.ApiClient.Helpers;
    using CyroRex.mPOS.Core.DTOs;
    using CyroRex.mPOS.Core.Models;
    using CyroRex.mPOS.Core.Models.Queries;
    using CyroRex.Portos.API.Core.DTOs.Queries;

    /// <summary>
    /// Represents an user api client.
    /// </summary>
    public sealed class UserApiClient
    {
        #region Fields

        /// <summary>
        /// Shared by every request this client builds; it is set once by the constructor and never
        /// replaced.
        /// </summary>
        private readonly IPortosApiClient api;

        #endregion

        #region Constructors

        /// <summary>
        /// Internal so that only this assembly can hand out instances. The api is stored as given,
        /// with no null check, so a null api only fails once a request is built.
        /// </summary>
        internal UserApiClient(IPortosApiClient api)
        {
            this.api = api;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the users.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An async task which contains the result of the users' retrieval.</returns>
        /// <exception cref="OperationCanceledException">The token has had cancellation requested.</exception>
        /// <exception cref="InvalidOperationException">An operation error occurred.</exception>
        public Task<QueryResultDto<UserProfileDto>> GetAll(CancellationToken cancellationToken)
        {
            // A fresh default query is passed, so this overload never reaches the null query check
            // of the other overload.
            return this.GetAll(new UserProfileQuery(), cancellationToken);
        }

        /// <summary>
        /// Gets the users.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An async task which contains the result of the users' retrieval.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="query"/> is null.</exception>
        /// <exception cref="OperationCanceledException">The token has had cancellation requested.</exception>
        /// <exception cref="InvalidOperationException">An operation error occurred.</exception>
        public Task<QueryResultDto<UserProfileDto>> GetAll(UserProfileQuery query, CancellationToken cancellationToken)
        {
            // No null check on query happens here; whatever GetResourcesUrl does with a null query
            // is what callers see.
            string url = ApiUrlHelper.GetResourcesUrl("api/v1/users", query);

            // The request is built, authorized and sent in that order. EnsureResponseDataAsync
            // then unwraps the payload, so a failed response surfaces as an exception rather than
            // as an empty result.
            return this.api
                .CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<QueryResultDto<UserProfileDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Gets the user with user name.
        /// </summary>
        /// <param name="userName">The user name.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An async task which contains the result of the user's retrieval.</returns>
        /// <exception cref="OperationCanceledException">The token has had cancellation requested.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="userName"/> is a <c>null</c> or empty string.</exception>
        /// <exception cref="ResponseException">A response error occurred.</exception>
        /// <exception cref="InvalidOperationException">An operation error occurred.</exception>
        public Task<UserProfileDto> Get(string userName, CancellationToken cancellationToken)
        {
            // Rejecting null or empty here keeps the request from reaching the collection URL
            // instead of a single user.
            if (string.IsNullOrEmpty(userName)) { throw new ArgumentNullException(nameof(userName)); }

            // The user name is put into the id slot of the route template rather than joined onto
            // the string by hand.
            string url = GetUserUrl(userName);

            return this.api
                .CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<UserProfileDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Creates the specified user.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An async task which contains the result of the creation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="user"/> is null.</exception>
        /// <exception cref="OperationCanceledException">The token has had cancellation requested.</exception>
        /// <exception cref="ResponseException">A response error occurred.</exception>
        /// <exception cref="InvalidOperationException">An operation error occurred.</exception>
        public Task<UserProfileDto> Create(UserCreateUpdateContext user, CancellationToken cancellationToken)
        {
            // Checked before any request is built, so a null body never produces an empty POST.
            if (user == null) { throw new ArgumentNullException(nameof(user)); }

            return this.api
                .CreatePostRequest("api/v1/users", user)
                .SetAuthorize()
                .SendAsync<UserProfileDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Updates the user with the specified user name.
        /// </summary>
        /// <param name="userName">The user name.</param>
        /// <param name="user">The user.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An async task which contains the result of the update.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="userName"/> is a <c>null</c> or empty string.<para> -or- </para><paramref name="user"/> is null.</exception>
        /// <exception cref="OperationCanceledException">The token has had cancellation requested.</exception>
        /// <exception cref="ResponseException">A response error occurred.</exception>
        /// <exception cref="InvalidOperationException">An operation error occurred.</exception>
        public Task<UserProfileDto> Update(string userName, UserCreateUpdateContext user, CancellationToken cancellationToken)
        {
            // Both arguments are checked before the URL is built, so a bad call never sends a
            // partial PUT.
            if (string.IsNullOrEmpty(userName)) { throw new ArgumentNullException(nameof(userName)); }
            if (user == null) { throw new ArgumentNullException(nameof(user)); }

            string url = GetUserUrl(userName);

            return this.api
                .CreatePutRequest(url, user)
                .SetAuthorize()
                .SendAsync<UserProfileDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Deletes the user with the specified user name.
        /// </summary>
        /// <param name="userName">The user name.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An async task which contains the result of the deletion.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="userName"/> is a <c>null</c> or empty string.</exception>
        /// <exception cref="OperationCanceledException">The token has had cancellation requested.</exception>
        /// <exception cref="ResponseException">A response error occurred.</exception>
        /// <exception cref="InvalidOperationException">An operation error occurred.</exception>
        public Task<UserProfileDto> Delete(string userName, CancellationToken cancellationToken)
        {
            // Without this check an empty name would end up as a DELETE aimed at the users
            // collection.
            if (string.IsNullOrEmpty(userName)) { throw new ArgumentNullException(nameof(userName)); }

            string url = GetUserUrl(userName);

            // The deleted user is deserialized from the response body, so the call fails if the
            // server answers without data.
            return this.api
                .CreateDeleteRequest(url)
                .SetAuthorize()
                .SendAsync<UserProfileDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Repeats the caller's null or empty check, so every path that builds a user URL is
        /// guarded even if the check is dropped from a public method.
        /// </summary>
        private static string GetUserUrl(string userName)
        {
            if (string.IsNullOrEmpty(userName)) { throw new ArgumentNullException(nameof(userName)); }

            // For example, user name "anna" fills the id slot of "api/v1/users/{id}".
            return ApiUrlHelper.GetResourceUrl("api/v1/users/{id}", userName);
        }

        #endregion
    }
}
