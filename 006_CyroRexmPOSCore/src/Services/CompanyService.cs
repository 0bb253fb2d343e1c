/*
 * Puts user checks in front of company reads and writes, with storage handled by the company
 * repository. Each successful write is announced twice: first through the base class's event
 * helpers, then through an awaited notification on the "companies" channel. Reads need only
 * authentication, while create, update-or-create and delete each need a matching role. Companies
 * are addressed by a string id. Duplicate keys from the store come back to callers as validation
 * errors.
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
    using Resources;
    using CyroRex.Validation.Extensions;

    // ReSharper disable once ClassNeverInstantiated.Global
    /// <summary>
    /// Defines the service to manage <i>Companies</i>.
    /// </summary>
    public sealed class CompanyService : NotificationServiceBase, ICompanyService
    {
        #region · Fields ·

        /// <summary>
        /// Serves every query and write here; GetAll(user) also returns it directly as the
        /// queryable source.
        /// </summary>
        private readonly ICompanyRepository companies;

        #endregion

        #region · Construction ·

        /// <summary>
        /// Initializes a new instance of the <see cref="CompanyService"/> class.
        /// </summary>
        /// <param name="eventAggregator">The instance implementing <see cref="IEventAggregator"/>.</param>
        /// <param name="notificationService">The instance implementing <see cref="INotificationService"/>.</param>
        /// <param name="companies">The instance implementing <see cref="ICompanyRepository"/>.</param>
        public CompanyService(
            IEventAggregator eventAggregator,
            INotificationService notificationService,
            ICompanyRepository companies)
            : base(eventAggregator, notificationService)
        {
            // A null repository is rejected at construction, so the methods can use the field
            // without checks.
            this.companies = companies ?? throw new ArgumentNullException(nameof(companies));
        }

        #endregion

        #region · Methods ·

        /// <inheritdoc />
        public IQueryable<Company> GetAll(PortosPrincipal user)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            // The repository itself is returned as the IQueryable, so building and running the
            // query is up to the caller.
            return companies;
        }

        /// <inheritdoc />
        public Task<Company[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return companies.GetAll(cancellationToken);
        }

        /// <inheritdoc />
        public Task<IQueryResult<Company>> GetAll(PortosPrincipal user, CompanyQuery query, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return companies.GetAll(query, cancellationToken);
        }

        /// <inheritdoc />
        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return companies.Count(cancellationToken);
        }

        /// <inheritdoc />
        public Task<long> Count(PortosPrincipal user, CompanyQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return companies.Count(filter, cancellationToken);
        }

        /// <inheritdoc />
        public Task<Company> Get(PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            // The id is checked before authentication, so a missing id is reported as an argument
            // error whoever the caller is.
            if (id.IsNullOrEmpty()) throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));

            user.RequireAuthentication();

            return companies.Get(id, cancellationToken);
        }

        /// <inheritdoc />
        public async Task<Company> Create(PortosPrincipal user, Company company, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            if (company == null) throw new ArgumentNullException(nameof(company));

            user.RequireRole(Roles.CompanyCreate);

            // Validation comes after the role check, so unauthorised callers are rejected before
            // their payload is examined.
            company.ValidateAndThrow();

            // A duplicate key is turned into a validation exception, and the throw skips the event
            // and notification below.
            try
            {
                company = await companies.Create(company, cancellationToken);
            }
            catch (DuplicateKeyException e)
            {
                throw e.ToValidationException();
            }

            // The event and the notification both use the company returned by the repository, not
            // the instance passed in.
            RaiseResourceCreatedEvent(user, company);

            await NotificationService.RaiseResourceCreatedAsync(user, "companies", company, cancellationToken);

            return company;
        }

        /// <inheritdoc />
        public async Task<Company> UpdateOrCreate(PortosPrincipal user, Company company, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            if (company == null) throw new ArgumentException(ValidationMessages.NotEmpty, nameof(company));

            company.ValidateAndThrow();

            // An empty or null id skips the Exists call because of the short-circuit &&, and
            // counts as a new company. For example, Id null gives false, so CompanyCreate is
            // required and Created is reported. Id "42" found in the store gives true, so
            // CompanyUpdate is required and Updated is reported.
            bool companyExists = company.Id.IsNotNullNorEmpty() && await companies.Exists(company.Id, cancellationToken);
            var companyRole = companyExists ? Roles.CompanyUpdate : Roles.CompanyCreate;

            user.RequireRole(companyRole);

            try
            {
                company = await companies.UpdateOrCreate(company, cancellationToken);
            }
            catch (DuplicateKeyException e)
            {
                throw e.ToValidationException();
            }

            // The existence flag is taken before the write, so the action describes the state
            // before this call.
            var action = companyExists ? ResourceChangeAction.Updated : ResourceChangeAction.Created;
            RaiseResourceChangedEvent(user, action, company);

            await NotificationService.RaiseResourceChangedAsync(user, "companies", action, company, cancellationToken);

            return company;
        }

        /// <inheritdoc />
        public async Task<Company> Delete(PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            if (id.IsNullOrEmpty()) throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));

            user.RequireRole(Roles.CompanyDelete);

            // The delete role is checked before any store access. If the repository returns null,
            // no events are raised and null goes back to the caller.
            var company = await companies.Delete(id, cancellationToken);

            if (company != null)
            {
                RaiseResourceDeletedEvent(user, company);

                await NotificationService.RaiseResourceDeletedAsync(user, "companies", company, cancellationToken);
            }

            return company;
        }

        #endregion
    }
}
