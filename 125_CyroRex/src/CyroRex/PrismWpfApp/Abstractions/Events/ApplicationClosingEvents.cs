using System;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using Prism.Events;

namespace CyroRex.PrismWpfApp.Abstractions.Events;

/// <summary>
/// Raised before the main window closes; a subscriber may cancel the closing.
/// </summary>
public sealed class PreviewApplicationClosingEvent : AsyncPubSubEvent<PreviewApplicationClosingEventArgs>
{
}

public sealed class PreviewApplicationClosingEventArgs
{
    public bool IsClosingCanceled { get; private set; }

    public void CancelApplicationClosing()
    {
        IsClosingCanceled = true;
    }
}

/// <summary>
/// Raised once the main window has closed.
/// </summary>
public sealed class ApplicationClosingEvent : PubSubEvent
{
}

/// <summary>
/// Raised when the app closes, so subscribers write their state into one settings patch that is
/// applied after all of them.
/// </summary>
public sealed class SaveSettingsOnAppClosingEvent : PubSubEvent<SaveSettingsOnAppClosingEventArgs>
{
}

public sealed class SaveSettingsOnAppClosingEventArgs
{
    public SaveSettingsOnAppClosingEventArgs(IAppSettingsPatch settingsPatch)
    {
        SettingsPatch = settingsPatch ?? throw new ArgumentNullException(nameof(settingsPatch));
    }

    public IAppSettingsPatch SettingsPatch { get; }
}
