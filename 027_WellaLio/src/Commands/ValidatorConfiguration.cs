/*
 * Gathers validation settings in one place: the skip and stop-on-first-issue switches, an optional
 * database transaction, registration settings, and a separate settings object for each of four
 * entry types. Everything except the transaction is created in the constructor and cannot be
 * replaced afterwards. The transaction is the only reference that can be swapped, and it stays
 * null until it is set.
 */
using App.Printing.Storage;

using CashRegister;

using Exchange;

using Storage;

using System.Data.Common;

namespace Commands;

internal sealed class ValidatorConfiguration {
    /* START Fields */
    private bool skipValidation;
    private bool stopOnFirstValidationIssue;
    private DbTransaction transaction;
    private readonly RegistrationSettings registrations;
    private readonly EntrySettings<FreeSpaceEntry> unknowns;
    private readonly EntrySettings<DefaultMemoryEntry> backups;
    private readonly EntrySettings<DailyReportEntry> certificates;
    private readonly EntrySettings<ShiftReportEntry> identities;
    /* END Fields */

    /* START Constructors */
    internal ValidatorConfiguration() {
        // Same defaults as ValidationOptions: validation runs and stops at its first issue.
        SkipValidation = false;
        StopOnFirstValidationIssue = true;
        registrations = new RegistrationSettings();
        // Each of the four entry types gets its own settings object from CreateEntrySettings, all
        // starting with the default resolver strategy, so changing one type's strategy leaves the
        // others alone.
        unknowns = CreateEntrySettings<FreeSpaceEntry>();
        backups = CreateEntrySettings<DefaultMemoryEntry>();
        certificates = CreateEntrySettings<DailyReportEntry>();
        identities = CreateEntrySettings<ShiftReportEntry>();
    }
    /* END Constructors */

    /* START Properties */
    public bool SkipValidation {
        get => skipValidation;
        set => skipValidation = value;
    }
    public bool StopOnFirstValidationIssue {
        get => stopOnFirstValidationIssue;
        set => stopOnFirstValidationIssue = value;
    }
    public DbTransaction Transaction {
        get => transaction;
        set => transaction = value;
    }
    /// <summary>
    /// These properties are get-only, so callers always work with the instances built in the
    /// constructor.
    /// </summary>
    public RegistrationSettings Registrations => registrations;
    public EntrySettings<FreeSpaceEntry> Unknowns => unknowns;
    public EntrySettings<DefaultMemoryEntry> Backups => backups;
    public EntrySettings<DailyReportEntry> Certificates => certificates;
    public EntrySettings<ShiftReportEntry> Identities => identities;
    /* END Properties */

    /* START Methods */
    private static EntrySettings<TEntry> CreateEntrySettings<TEntry>() where TEntry : StorageEntry => new() { ValidationIssueResolverStrategy = ResolverKind.Default };
    /* END Methods */
}
