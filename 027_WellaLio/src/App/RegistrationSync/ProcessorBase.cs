/*
 * Sets out the shared validation flow for storage entries. ProcessAsync checks the options, builds
 * query options from them and asks the subclass for groups through CreateGroupsAsync. It then
 * wraps the input entities and those groups into an EntryValidationResult.
 */
using Commands;
using Exchange;
using Storage;

namespace App.RegistrationSync;

internal abstract class ProcessorBase<TEntity> :
    IRepositoryWithValidation<TEntity>
    where TEntity : StorageEntry
{
    /// <summary>
    /// Because the constructor is internal, subclasses can only be declared in this assembly.
    /// </summary>
    internal ProcessorBase()
    {
    }

    public async Task<EntryValidationResult<TEntity>> ProcessAsync(IEnumerable<TEntity> entities, ValidationOptions validationOptions, CancellationToken cancellationToken)
    {
        // Null options throw before CreateGroupsAsync runs or any query starts.
        if (validationOptions is null)
            throw new ArgumentNullException(nameof(validationOptions));

        // StopOnFirstIssue is the only setting copied into the query options.
        QueryOptions queryOptions = new QueryOptions
        {
            StopOnFirstIssue = validationOptions.StopOnFirstIssue
        };

        var items = await CreateGroupsAsync(
            entities: entities,
            queryOptions: queryOptions,
            cancellationToken: cancellationToken)
            .ConfigureAwait(false);

        return new EntryValidationResult<TEntity>(entities, items);
    }

    protected abstract Task<IEnumerable<DuplicateGroup<TEntity>>> CreateGroupsAsync(
        IEnumerable<TEntity> entities,
        QueryOptions queryOptions,
        CancellationToken cancellationToken);
}
