using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Shell.Configuration;
using Microsoft.Extensions.Configuration;
using Xunit;

namespace PortosPOS.Tests;

public sealed class AppSettingsTests : IDisposable
{
    private readonly string directory = Path.Combine(Path.GetTempPath(), "portospos-tests-" + Guid.NewGuid().ToString("N"));

    private string FilePath => Path.Combine(directory, "appsettings.json");

    public void Dispose()
    {
        if (Directory.Exists(directory))
        {
            Directory.Delete(directory, recursive: true);
        }
    }

    /// <summary>
    /// Nullable members, so keys missing from the section read back as null.
    /// </summary>
    public sealed class ApiSettings
    {
        public string? ServerUrl { get; set; }

        public string? DeviceName { get; set; }

        public NotificationSettings? Notifications { get; set; }
    }

    public sealed class NotificationSettings
    {
        public bool? Enabled { get; set; }
    }

    [Fact]
    public void Applied_patch_is_saved_and_read_back_after_reload()
    {
        using var settings = AppSettings.Load(FilePath);
        var changes = 0;
        settings.Changed += (_, _) => changes++;

        // Changes made to the patch take effect only at Apply.
        var patch = settings.CreatePatch();
        patch.Culture = "cs-CZ";
        patch.ReplaceModuleSettings("Api", new ApiSettings
        {
            ServerUrl = "http://localhost:3000",
            DeviceName = "P02",
            Notifications = new NotificationSettings { Enabled = false },
        });
        patch.Apply();

        IReadOnlyAppSettings readOnly = settings;
        Assert.Equal("cs-CZ", readOnly.Culture);
        var api = readOnly.GetModuleSettings<ApiSettings>("Api");
        Assert.Equal("http://localhost:3000", api.ServerUrl);
        Assert.Equal("P02", api.DeviceName);
        Assert.False(api.Notifications!.Enabled);
        // Changed must fire at least once, but the exact count is not fixed.
        Assert.True(changes > 0);

        // A second Load reads from disk, which shows that Apply saved the patch.
        using var reopened = AppSettings.Load(FilePath);
        Assert.Equal("P02", reopened.GetModuleSettings<ApiSettings>("Api").DeviceName);
    }

    [Fact]
    public void Replacing_a_module_section_keeps_the_other_modules_and_drops_the_replaced_keys()
    {
        Directory.CreateDirectory(directory);
        File.WriteAllText(FilePath, """
            { "Modules": { "Login": { "IsUserNameProtected": true }, "Api": { "ServerUrl": "http://old", "DeviceName": "P09" } } }
            """);
        using var settings = AppSettings.Load(FilePath);

        var patch = settings.CreatePatch();
        patch.ReplaceModuleSettings("Api", new ApiSettings { ServerUrl = "http://localhost:3000" });
        patch.Apply();

        var api = settings.GetModuleSettings<ApiSettings>("Api");
        Assert.Equal("http://localhost:3000", api.ServerUrl);
        // Replacing the Api section drops DeviceName instead of keeping the old "P09".
        Assert.Null(api.DeviceName);
        // The Login module is left as it was; its bool comes back as the string "True".
        Assert.Equal("True", settings.GetModuleSettings<Dictionary<string, string>>("Login")["IsUserNameProtected"]);
    }

    [Fact]
    public void Missing_file_gives_the_default_culture_and_module_defaults()
    {
        using var settings = AppSettings.Load(FilePath);

        // Without a file the culture defaults to sk-SK.
        Assert.Equal("sk-SK", ((IReadOnlyAppSettings)settings).Culture);
        Assert.Null(settings.GetModuleSettings<ApiSettings>("Api").ServerUrl);
        // Loading a missing file does not create it.
        Assert.False(File.Exists(FilePath));
    }
}
