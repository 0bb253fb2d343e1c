/*
 * Holds export options: log level defaults to Information, and entry printing is off with no
 * serializer until one is set.
 */
using App.RegistrationSync;

using Microsoft.Extensions.Logging;

namespace ConflictResolution;

internal sealed class ExportSettings
{
    /// <summary>
    /// Going through this method keeps PrintEntries in step with the serializer: null turns
    /// printing off and anything else turns it on, while the separate property setters do not
    /// couple them.
    /// </summary>
    public void SetEntrySerializer(IDisplayTextProvider serializer)
    {
        EntrySerializer = serializer;
        PrintEntries = serializer is not null;
    }
    
    private LogLevel _logLevel = LogLevel.Information;
    public LogLevel LogLevel
    {
        get => _logLevel;
        set => _logLevel = value;
    }
    
    private bool _printEntries = false;
    public bool PrintEntries
    {
        get => _printEntries;
        set => _printEntries = value;
    }
    
    private IDisplayTextProvider _entrySerializer = null;
    public IDisplayTextProvider EntrySerializer
    {
        get => _entrySerializer;
        set => _entrySerializer = value;
    }
}
