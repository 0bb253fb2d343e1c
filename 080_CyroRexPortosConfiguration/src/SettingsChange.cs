namespace CyroRex.Portos.Configuration
{
    public enum SettingsChangeAction
    {
        Set,
        Unset
    }

    /// <summary>
    /// A change of the settings stored under <see cref="Key"/>; <see cref="Value"/> is <see langword="null"/> when they were unset.
    /// </summary>
    public sealed class SettingsChange
    {
        public SettingsChange(SettingsChangeAction action, string key, Settings value)
        {
            Action = action;
            Key = key;
            Value = value;
        }

        public SettingsChangeAction Action { get; }

        public string Key { get; }

        public Settings Value { get; }
    }
}
