/*
 * Carries a failed save to an interceptor, keeping the exception first raised fixed in
 * SourceException while Exception holds the one a handler may substitute for it.
 */
using ConflictResolution;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Update;

// ReSharper disable once CheckNamespace
namespace Access;

internal sealed class SaveFailedEventData : SaveChangesArgsBase
{
    private Exception m_exception;

    public SaveFailedEventData(
        DbContext context,
        IEnumerable<IUpdateEntry> entries,
        bool acceptAllChangesOnSuccess,
        Exception exception) : base(context, entries, acceptAllChangesOnSuccess)
    {
        SourceException = exception;
        m_exception = exception ?? throw new ArgumentNullException(nameof(exception));
    }

    public Exception SourceException { get; }

    public Exception Exception
    {
        get => m_exception;
        // Null is refused, so a handler can swap the exception but cannot clear it.
        set => m_exception = value ?? throw new ArgumentNullException(nameof(value));
    }
}
