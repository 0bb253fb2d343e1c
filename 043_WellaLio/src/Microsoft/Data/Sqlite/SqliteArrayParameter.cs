/*
 * Turns a list of strings into one SQLite parameter whose value is a comma-separated list of
 * single-quoted literals; the name is kept without its '@' marks.
 */
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Data.Sqlite
{
    internal sealed class SqliteArrayParameter
    {
        public SqliteArrayParameter(string name, IList<string> values)
        {
            Name = name.Trim('@');
            Value = string.Join(",", values.Select(Escape));
            Parameter = new SqliteParameter("@" + Name, Value);
        }

        public string Name { get; }

        public string Value { get; }

        public SqliteParameter Parameter { get; }

        /// <summary>
        /// Quotes are doubled, so it's becomes 'it''s'; a null entry stays null, and string.Join
        /// writes it as nothing.
        /// </summary>
        private static string? Escape(string value) => value is null ? null : "'" + value.Replace("'", "''") + "'";
    }
}
