/*
 * Escapes and wraps each id, joins them into one string, and binds that string as a single SQLite
 * parameter under the trimmed name.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.Sqlite;
using Messages;

namespace Annotations;

internal sealed class InClauseParameter
{
    private readonly string _name;
    private readonly string _value;
    private readonly SqliteParameter _parameter;

    public InClauseParameter(string parameterName, IList<string> ids)
    {
        // Leading and trailing '@' are trimmed, so "@ids" and "ids" give the same Name.
        _name = parameterName.Trim('@');
        _value = string.Join(Strings.o(), ids.Select(Transform));
        _parameter = new SqliteParameter(Strings.P() + Name, Value);
    }

    public string Name => _name;

    public string Value => _value;

    public SqliteParameter Parameter => _parameter;

    /// <summary>
    /// A null id stays null, which string.Join writes as an empty entry; otherwise Strings.p()
    /// occurrences are replaced by Strings.Q() before wrapping.
    /// </summary>
    private static string Transform(string v) => v?.Replace(Strings.p(), Strings.Q()) is { } p ? Strings.p() + p + Strings.p() : null;
}
