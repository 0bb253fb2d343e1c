/*
 * Immutable record of one setting change: an action, a key and an optional value.
 */
using System;

namespace CyroRex.Portos.Core.Interfaces.Repositories
{
    public class SettingRepositoryChange
    {
        public SettingRepositoryChange(SettingRepositoryChangeAction action, string key, string? value)
        {
            // A null, empty or whitespace-only key throws ArgumentException; the value may be
            // null.
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentException("Value can not be null or whitespace.", nameof(key));
            }

            Action = action;
            Key = key;
            Value = value;
        }

        public SettingRepositoryChangeAction Action { get; }
        public string Key { get; }
        public string? Value { get; }
    }
}
