/*
 * Exposes article categories to callers only after checking the calling principal, then hands
 * reads, counts and writes to the article category repository. Reads and counts need only an
 * authenticated user, while each write needs a specific role. A successful write raises a local
 * event first and then awaits the notification service. Categories are addressed by label, and a
 * label cannot be deleted while any Plu record still refers to it, which is checked through the
 * Plu repository before the delete. Duplicate-key storage errors on writes are rethrown as
 * validation exceptions.
 */
using CyroRex.Common.Extensions;
using CyroRex.Data.Querying;
using CyroRex.Data.Storage.Exceptions;
using CyroRex.NData.Extensions;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Extensions;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Interfaces.Events;
using CyroRex.Portos.Core.Interfaces.Repositories;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Portos.Core.Resources;
using CyroRex.Validation.Extensions;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace CyroRex.Portos.Core.Services;

public sealed class ArticleCategoryService : NotificationServiceBase, IArticleCategoryService
{
    private readonly IArticleCategoryRepository articleCategories;
    /// <summary>
    /// Used only by IsArticleCategoryInUse, to count Plu records that refer to a category label
    /// before a delete is allowed.
    /// </summary>
    private readonly IPluRepository pluRepository;


    public ArticleCategoryService(IEventAggregator eventAggregator, INotificationService notificationService, IArticleCategoryRepository articleCategories, IPluRepository plus)
        : base(eventAggregator, notificationService)
    {
        // Null dependencies are rejected at construction, so a misconfigured service fails when
        // built rather than on its first call.
        this.articleCategories = articleCategories ?? throw new ArgumentNullException(nameof(articleCategories));
        pluRepository = plus ?? throw new ArgumentNullException(nameof(plus));
    }


    public IQueryable<ArticleCategory> GetAll(PortosPrincipal user)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        user.RequireAuthentication();

        // The repository itself is returned as the queryable, so filters and paging the caller
        // composes run against it later; the authentication check happens here at call time, not
        // when the query is enumerated.
        return articleCategories;
    }


    public Task<ArticleCategory[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        user.RequireAuthentication();

        return articleCategories.GetAll(cancellationToken);
    }


    public Task<IQueryResult<ArticleCategory>> GetAll(PortosPrincipal user, ArticleCategoryQuery query, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        user.RequireAuthentication();

        return articleCategories.GetAll(query, cancellationToken);
    }


    public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        user.RequireAuthentication();

        return articleCategories.Count(cancellationToken);
    }


    public Task<long> Count(PortosPrincipal user, ArticleCategoryQueryFilter filter, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        user.RequireAuthentication();

        return articleCategories.Count(filter, cancellationToken);
    }


    public Task<ArticleCategory> GetByLabel(PortosPrincipal user, string label, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        // Empty labels are rejected as well as null, and before authentication, so a bad argument
        // surfaces as ArgumentException even for an unauthenticated caller.
        if (string.IsNullOrEmpty(label))
            throw new ArgumentException(ValidationMessages.NotEmpty, nameof(label));

        user.RequireAuthentication();

        return articleCategories.GetByLabel(label, cancellationToken);
    }


    public async Task<ArticleCategory> Create(PortosPrincipal user, ArticleCategory articleCategory, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        if (articleCategory is null)
            throw new ArgumentNullException(nameof(articleCategory));

        // The role is checked before validation, so a caller without ArticleCategoryCreate gets a
        // role failure rather than validation errors.
        user.RequireRole(Roles.ArticleCategoryCreate);

        articleCategory.ValidateAndThrow();

        try
        {
            // The instance returned by the repository replaces the argument, so the events and the
            // return value carry whatever the store set.
            articleCategory = await articleCategories.Create(articleCategory, cancellationToken);
        }
        catch (StorageDuplicateKeyException exception)
        {
            throw exception.ToValidationException();
        }

        // The local event is raised before the notification is awaited; if the notification fails,
        // the category is already stored and the local event already sent.
        RaiseResourceCreatedEvent(user, articleCategory);
        await NotificationService.RaiseResourceCreatedAsync(user, articleCategory, cancellationToken);

        return articleCategory;
    }


    public async Task<ArticleCategory> UpdateOrCreate(PortosPrincipal user, ArticleCategory articleCategory, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        if (articleCategory is null)
            throw new ArgumentNullException(nameof(articleCategory));

        articleCategory.ValidateAndThrow();

        // The existence lookup by label decides both the role required and the change action
        // reported. For example, a stored label needs ArticleCategoryUpdate and is reported as
        // Updated, while a new label needs ArticleCategoryCreate and is reported as Created.
        var articleCategoryExists = await articleCategories.ExistsByLabel(articleCategory.Label, cancellationToken);
        var requiredRole = articleCategoryExists
                                 ? Roles.ArticleCategoryUpdate
                                 : Roles.ArticleCategoryCreate;

        // Unlike Create, validation has already run here, because the role depends on the label
        // that validation checked.
        user.RequireRole(requiredRole);

        try
        {
            articleCategory = await articleCategories.UpdateOrCreate(articleCategory, cancellationToken);
        }
        catch (StorageDuplicateKeyException exception)
        {
            throw exception.ToValidationException();
        }

        var changeAction = articleCategoryExists
                                    ? ResourceChangeAction.Updated
                                    : ResourceChangeAction.Created;

        RaiseResourceChangedEvent(user, changeAction, articleCategory);
        await NotificationService.RaiseResourceChangedAsync(user, changeAction, articleCategory, cancellationToken);

        return articleCategory;
    }


    public async Task<ArticleCategory> DeleteByLabel(PortosPrincipal user, string label, CancellationToken cancellationToken)
    {
        if (label.IsNullOrEmpty())
            throw new ArgumentException(ValidationMessages.NotEmpty, nameof(label));

        user.RequireRole(Roles.ArticleCategoryDelete);

        // The in-use check runs before the delete, so a label still referenced by Plu records is
        // never removed; the error message is formatted with that label.
        if (await IsArticleCategoryInUse(label, cancellationToken))
            throw new InvalidOperationException(Messages.UnableToDeleteArticleCategoryInUseFormat.FormatWith(label));

        var articleCategory = await articleCategories.DeleteByLabel(label, cancellationToken);

        // Events are raised only when the repository hands back a deleted category; a null result
        // goes back to the caller with no events.
        if (articleCategory is not null)
        {
            RaiseResourceDeletedEvent(user, articleCategory);
            await NotificationService.RaiseResourceDeletedAsync(user, articleCategory, cancellationToken);
        }

        return articleCategory;
    }


    private async Task<bool> IsArticleCategoryInUse(string label, CancellationToken cancellationToken)
    {
        // Stops at once if cancellation was already requested, before the filter is built or the
        // store is queried.
        cancellationToken.ThrowIfCancellationRequested();

        var pluQueryFilter = new PluQueryFilter();
        pluQueryFilter.ArticleCategoryLabel.Equal(label);

        // Any count above zero means the category is in use. For example, 3 matching Plu records
        // make this true and the delete is refused, while 0 lets it proceed.
        return await pluRepository.Count(pluQueryFilter, cancellationToken) > 0;
    }
}
