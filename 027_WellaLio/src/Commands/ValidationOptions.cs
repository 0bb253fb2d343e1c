/*
 * Holds three validation switches: whether to skip validation, whether to stop at the first issue,
 * and which resolver kind handles issues.
 */
using System;
using Exchange;
using ExpressionNames;

namespace Commands;

/* START Class One */

internal class ValidationOptions<TEntry> where TEntry : StorageEntry {
    /* START Fields */
    private bool skip;
    private bool stopOnFirstIssue;
    private ResolverKind issueResolverStrategy;
    /* END Fields */

    /* START Constructors */
    public ValidationOptions() {
        // Defaults: validation runs, stops at the first issue and uses the default resolver.
        Skip = false;
        StopOnFirstIssue = true;
        IssueResolverStrategy = ResolverKind.Default;
    }
    /// <summary>
    /// Copies the three values, so later changes to settings do not reach this instance; a null
    /// settings throws ArgumentNullException.
    /// </summary>
    public ValidationOptions(ValidationOptions<TEntry> settings) {
        if (settings == null)
            throw new ArgumentNullException(Strings.fx());
        Skip = settings.Skip;
        StopOnFirstIssue = settings.StopOnFirstIssue;
        IssueResolverStrategy = settings.IssueResolverStrategy;
    }
    /* END Constructors */

    /* START Properties */
    public bool Skip {
        get => skip;
        set => skip = value;
    }
    public bool StopOnFirstIssue {
        get => stopOnFirstIssue;
        set => stopOnFirstIssue = value;
    }
    public ResolverKind IssueResolverStrategy {
        get => issueResolverStrategy;
        set => issueResolverStrategy = value;
    }
    /* END Properties */
}

/* END Class One */
