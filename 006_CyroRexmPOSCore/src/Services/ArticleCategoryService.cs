/*
 * Puts a user check in front of every read and write of article categories and hands the work to
 * the article category repository. Reads need only an authenticated user. Create, update-or-create
 * and delete each need a specific role. After a successful write, the code raises an in-process
 * resource event through the base class and then awaits a notification on the "articleCategories"
 * channel. A delete first asks the PLU repository how many PLUs still use the category label, and
 * refuses to go ahead if any do.
 */
namespace CyroRex.mPOS.Core.Services
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Common.Extensions;
    using Data.Exceptions;
    using Data.Querying;
    using Events;
    using Extensions;
    using Interfaces;
    using Interfaces.Events;
    using Interfaces.Repositories;
    using Models;
    using Models.Queries;
    using Models.Security;
    using NData;
    using NData.Extensions;
    using Resources;
    using CyroRex.Validation.Extensions;

    // ReSharper disable once ClassNeverInstantiated.Global
    /// <summary>
    /// Defines the service to manage <i>Article categories</i>.
    /// </summary>
    public sealed class ArticleCategoryService : NotificationServiceBase, IArticleCategoryService
    {
        #region · Fields ·

        /// <summary>
        /// Serves every query and write in this service; GetAll(user) also returns it directly as
        /// the queryable source.
        /// </summary>
        private readonly IArticleCategoryRepository articleCategories;
        /// <summary>
        /// Used only by IsArticleCategoryInUse, to count PLUs that reference a category label
        /// before a delete.
        /// </summary>
        private readonly IPluRepository pluRepository;

        #endregion

        #region · Construction ·

        /// <summary>
        /// Initializes a new instance of the <see cref="ArticleCategoryService"/> class.
        /// </summary>
        /// <param name="eventAggregator">The instance implementing <see cref="IEventAggregator"/>.</param>
        /// <param name="notificationService">The instance implementing <see cref="INotificationService"/>.</param>
        /// <param name="articleCategories">The instance implementing <see cref="IArticleCategoryRepository"/>.</param>
        /// <param name="plus">The instance implementing <see cref="IPluRepository"/>.</param>
        public ArticleCategoryService(
            IEventAggregator eventAggregator,
            INotificationService notificationService,
            IArticleCategoryRepository articleCategories,
            IPluRepository plus)
            : base(eventAggregator, notificationService)
        {
            // Null dependencies are rejected here, so the methods below can use both fields
            // without further checks.
            this.articleCategories = articleCategories ?? throw new ArgumentNullException(nameof(articleCategories));
            this.pluRepository = plus ?? throw new ArgumentNullException(nameof(plus));
        }

        #endregion

        #region · Methods ·

        /// <inheritdoc />
        public IQueryable<ArticleCategory> GetAll(PortosPrincipal user)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            // The repository itself is returned as the IQueryable, so building and running any
            // query is left to the caller.
            return articleCategories;
        }

        /// <inheritdoc />
        public Task<ArticleCategory[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return articleCategories.GetAll(cancellationToken);
        }

        /// <inheritdoc />
        public Task<IQueryResult<ArticleCategory>> GetAll(PortosPrincipal user, ArticleCategoryQuery query, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return articleCategories.GetAll(query, cancellationToken);
        }

        /// <inheritdoc />
        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return articleCategories.Count(cancellationToken);
        }

        /// <inheritdoc />
        public Task<long> Count(PortosPrincipal user, ArticleCategoryQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return articleCategories.Count(filter, cancellationToken);
        }

        /// <inheritdoc />
        public Task<ArticleCategory> GetByLabel(PortosPrincipal user, string label, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            // The label is checked before authentication, so an empty label is reported as an
            // argument error whoever the caller is.
            if (string.IsNullOrEmpty(label)) throw new ArgumentException(ValidationMessages.NotEmpty, nameof(label));

            user.RequireAuthentication();

            return articleCategories.GetByLabel(label, cancellationToken);
        }

        /// <inheritdoc />
        public async Task<ArticleCategory> Create(
            PortosPrincipal user,
            ArticleCategory articleCategory,
            CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            if (articleCategory == null) throw new ArgumentNullException(nameof(articleCategory));

            user.RequireRole(Roles.ArticleCategoryCreate);

            // Validation runs after the role check, so a caller without the create role is turned
            // away before the payload is examined.
            articleCategory.ValidateAndThrow();

            // A duplicate key from the store is rethrown as a validation exception, so callers see
            // the same kind of error as for invalid input. Because the throw leaves the method, no
            // event or notification follows a failed create.
            try
            {
                articleCategory = await articleCategories.Create(articleCategory, cancellationToken);
            }
            catch (DuplicateKeyException e)
            {
                throw e.ToValidationException();
            }

            // Both the local event and the notification carry the instance returned by the
            // repository, not the one passed in.
            RaiseResourceCreatedEvent(user, articleCategory);

            await NotificationService.RaiseResourceCreatedAsync(user, "articleCategories", articleCategory, cancellationToken);

            return articleCategory;
        }

        /// <inheritdoc />
        public async Task<ArticleCategory> UpdateOrCreate(
            PortosPrincipal user,
            ArticleCategory articleCategory,
            CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            if (articleCategory == null) throw new ArgumentNullException(nameof(articleCategory));

            articleCategory.ValidateAndThrow();

            // One existence lookup by label chooses both the required role and the reported
            // action. For example, if "Drinks" already exists, the caller needs
            // ArticleCategoryUpdate and listeners receive Updated; otherwise the caller needs
            // ArticleCategoryCreate and listeners receive Created. Validation has already run, so
            // the lookup works on a model that passed validation.
            bool articleCategoryExists = await articleCategories.ExistsByLabel(articleCategory.Label, cancellationToken);
            var articleCategoryRole = articleCategoryExists ? Roles.ArticleCategoryUpdate : Roles.ArticleCategoryCreate;

            user.RequireRole(articleCategoryRole);

            try
            {
                articleCategory = await articleCategories.UpdateOrCreate(articleCategory, cancellationToken);
            }
            catch (DuplicateKeyException e)
            {
                throw e.ToValidationException();
            }

            // The flag is read before the write, so the action reflects whether the category
            // existed before this call, not after it.
            var action = articleCategoryExists ? ResourceChangeAction.Updated : ResourceChangeAction.Created;
            RaiseResourceChangedEvent(user, action, articleCategory);

            await NotificationService.RaiseResourceChangedAsync(user, "articleCategories", action, articleCategory, cancellationToken);

            return articleCategory;
        }

        /// <inheritdoc />
        public async Task<ArticleCategory> DeleteByLabel(PortosPrincipal user, string label, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(label)) throw new ArgumentException(ValidationMessages.NotEmpty, nameof(label));

            user.RequireRole(Roles.ArticleCategoryDelete);

            // The in-use check must come before the repository delete, so a category still
            // referenced by PLUs is never removed. The exception message is formatted with the
            // label.
            if (await IsArticleCategoryInUse(label, cancellationToken))
            {
                var errorMessage = Messages.UnableToDeleteArticleCategoryInUseFormat.FormatWith(label);

                throw new InvalidOperationException(errorMessage);
            }

            var articleCategory = await articleCategories.DeleteByLabel(label, cancellationToken);

            // A null result means nothing was deleted; no event or notification is raised in that
            // case, and null is passed back to the caller.
            if (articleCategory != null)
            {
                RaiseResourceDeletedEvent(user, articleCategory);

                await NotificationService.RaiseResourceDeletedAsync(user, "articleCategories", articleCategory, cancellationToken);
            }

            return articleCategory;
        }

        private async Task<bool> IsArticleCategoryInUse(string label, CancellationToken cancellationToken)
        {
            // Cancellation is checked before the filter is built and the count query is issued.
            cancellationToken.ThrowIfCancellationRequested();

            var queryFilter = new PluQueryFilter();

            // Limits the count to PLUs whose article category label equals the given label.
            queryFilter.ArticleCategoryLabel.Equal(label);

            var numberOfPlus = await pluRepository.Count(queryFilter, cancellationToken);

            // Any positive count marks the category as in use. For example, three matching PLUs
            // give 3 > 0, which is true, and DeleteByLabel then throws InvalidOperationException.
            return numberOfPlus > 0;
        }

        #endregion
    }
}
