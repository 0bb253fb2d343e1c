/*
 * Guards reads and writes of companies with the calling principal's authentication and roles, then
 * hands them to the company repository, which addresses companies by an Id string. Writes validate
 * the company and turn duplicate-key storage errors into validation exceptions. After each
 * successful write a local event is raised and then the matching notification is awaited.
 * UpdateOrCreate chooses both the required role and the reported change action from whether the
 * given Id is already stored.
 */
using CyroRex.Common.Extensions;
using CyroRex.Data.Querying;
using CyroRex.Data.Storage.Exceptions;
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

public sealed class CompanyService : NotificationServiceBase, ICompanyService
{
    private readonly ICompanyRepository companies;


    public CompanyService(IEventAggregator eventAggregator, INotificationService notificationService, ICompanyRepository companies)
        : base(eventAggregator, notificationService)
    {
        // Rejects a null repository at construction, so the service cannot exist without its
        // store.
        this.companies = companies ?? throw new ArgumentNullException(nameof(companies));
    }


    public IQueryable<Company> GetAll(PortosPrincipal user)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        user.RequireAuthentication();

        // Returns the repository as the queryable, so the caller's composed query runs later;
        // authentication is checked only at this call, not at enumeration.
        return companies;
    }


    public Task<Company[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        user.RequireAuthentication();

        return companies.GetAll(cancellationToken);
    }


    public Task<IQueryResult<Company>> GetAll(PortosPrincipal user, CompanyQuery query, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        user.RequireAuthentication();

        return companies.GetAll(query, cancellationToken);
    }


    public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        user.RequireAuthentication();

        return companies.Count(cancellationToken);
    }


    public Task<long> Count(PortosPrincipal user, CompanyQueryFilter filter, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        user.RequireAuthentication();

        return companies.Count(filter, cancellationToken);
    }


    public Task<Company> Get(PortosPrincipal user, string id, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        // Null and empty ids are both rejected before authentication is checked.
        if (id.IsNullOrEmpty())
            throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));

        user.RequireAuthentication();

        return companies.Get(id, cancellationToken);
    }


    public async Task<Company> Create(PortosPrincipal user, Company company, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        if (company is null)
            throw new ArgumentNullException(nameof(company));

        // The role check comes before validation, so an unauthorized caller never learns about
        // validation failures.
        user.RequireRole(Roles.CompanyCreate);

        company.ValidateAndThrow();

        try
        {
            company = await companies.Create(company, cancellationToken);
        }
        catch (StorageDuplicateKeyException exception)
        {
            // A duplicate key in the store reaches the caller as a validation error instead of a
            // storage exception.
            throw exception.ToValidationException();
        }

        RaiseResourceCreatedEvent(user, company);
        await NotificationService.RaiseResourceCreatedAsync(user, company, cancellationToken);

        return company;
    }


    public async Task<Company> UpdateOrCreate(PortosPrincipal user, Company company, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        if (company is null)
            throw new ArgumentException(ValidationMessages.NotEmpty, nameof(company));

        company.ValidateAndThrow();

        // An empty or null Id short-circuits the existence lookup, so no repository call is made
        // and the company counts as new. For example, Id "" needs CompanyCreate and is reported as
        // Created, while a stored Id needs CompanyUpdate and is reported as Updated.
        var companyExists = company.Id.IsNotNullNorEmpty() && await companies.Exists(company.Id, cancellationToken);
        var requiredRole = companyExists
                                 ? Roles.CompanyUpdate
                                 : Roles.CompanyCreate;

        user.RequireRole(requiredRole);

        try
        {
            company = await companies.UpdateOrCreate(company, cancellationToken);
        }
        catch (StorageDuplicateKeyException exception)
        {
            throw exception.ToValidationException();
        }

        // Reuses the same existence answer, so the reported action always agrees with the role
        // that was checked.
        var changeAction = companyExists 
                                    ? ResourceChangeAction.Updated 
                                    : ResourceChangeAction.Created;

        RaiseResourceChangedEvent(user, changeAction, company);
        await NotificationService.RaiseResourceChangedAsync(user, changeAction, company, cancellationToken);

        return company;
    }


    public async Task<Company> Delete(PortosPrincipal user, string id, CancellationToken cancellationToken)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        if (id.IsNullOrEmpty())
            throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));

        user.RequireRole(Roles.CompanyDelete);

        var company = await companies.Delete(id, cancellationToken);

        // Events fire only when the repository hands back a deleted company; a null result is
        // returned with no events.
        if (company is not null)
        {
            RaiseResourceDeletedEvent(user, company);
            await NotificationService.RaiseResourceDeletedAsync(user, company, cancellationToken);
        }

        return company;
    }
}
