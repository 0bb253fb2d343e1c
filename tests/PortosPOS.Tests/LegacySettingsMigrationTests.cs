using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;
using CyroRex.PrismWpfApp.Modules.Configuration;
using CyroRex.PrismWpfApp.Modules.Configuration.LegacySettingsMigration;
using CyroRex.PrismWpfApp.Modules.Localization.Configuration.ViewModels;
using CyroRex.PrismWpfApp.Shell.Configuration;
using Xunit;

namespace PortosPOS.Tests;

public sealed class LegacySettingsMigrationTests : IDisposable
{
    private readonly string directory = Path.Combine(Path.GetTempPath(), "portospos-tests-" + Guid.NewGuid().ToString("N"));

    public LegacySettingsMigrationTests()
    {
        Directory.CreateDirectory(directory);
    }

    public void Dispose()
    {
        Directory.Delete(directory, recursive: true);
    }

    /// <summary>
    /// The backup path is the legacy file name plus ".bak".
    /// </summary>
    private LegacySettingsMigrationService CreateService(SettingsFileContentFormat format, string fileName) => new(new LegacySettingsMigrationOptions
    {
        ContentFormat = format,
        FilePath = Path.Combine(directory, fileName),
        BackupFilePath = Path.Combine(directory, fileName + ".bak"),
    });

    [Fact]
    public void Legacy_yaml_settings_are_taken_into_the_forms_saved_and_the_file_backed_up()
    {
        File.WriteAllText(Path.Combine(directory, "config.yml"), "Culture: sk-SK\nApiUrl: http://localhost:3000\n");
        var service = CreateService(SettingsFileContentFormat.Yaml, "config.yml");
        using var settings = AppSettings.Load(Path.Combine(directory, "appsettings.json"));
        var form = new LocalizationModuleSettingsViewModel();
        form.Prefill(settings);
        // Cleared so that the culture saved by the patch can only come from the legacy file.
        form.Culture = "";

        Assert.True(service.IsMigrationPending());
        ((ISupportLegacyMigrationAppSettingsForm)form).BindFromLegacySettings(service.GetLegacyConfiguration());
        var patch = settings.CreatePatch();
        form.BindTo(patch);
        patch.Apply();
        // The backup runs only after the patch is applied. Afterwards the migration is no longer
        // pending and the .bak file exists.
        service.BackupLegacyConfiguration();

        Assert.Equal("sk-SK", ((IReadOnlyAppSettings)settings).Culture);
        Assert.True(File.Exists(Path.Combine(directory, "appsettings.json")));
        Assert.False(service.IsMigrationPending());
        Assert.True(File.Exists(Path.Combine(directory, "config.yml.bak")));
    }

    [Fact]
    public void Legacy_json_settings_are_read_and_a_missing_file_is_no_pending_migration()
    {
        var service = CreateService(SettingsFileContentFormat.Json, "config.json");
        // Without a legacy file there is no pending migration.
        Assert.False(service.IsMigrationPending());

        File.WriteAllText(Path.Combine(directory, "config.json"), """{ "Modules": { "TouchUI": { "Active": true } } }""");

        Assert.True(service.IsMigrationPending());
        // JSON keys are flattened with colons, and the bool reads back as the string "True".
        Assert.Equal("True", service.GetLegacyConfiguration()["Modules:TouchUI:Active"]);
    }
}
