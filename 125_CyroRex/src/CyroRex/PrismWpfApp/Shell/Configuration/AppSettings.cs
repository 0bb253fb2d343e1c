using Microsoft.Extensions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace CyroRex.PrismWpfApp.Shell.Configuration;

/// <summary>
/// The app settings kept in one JSON file: patches are written into the file, and the settings are
/// then reloaded, which raises the Changed event.
/// </summary>
internal sealed class AppSettings : ReadOnlyAppSettings, IAppSettings
{
    /// <summary>
    /// Used for both the module DTOs and the whole file: indented output, null properties omitted,
    /// enums written as names.
    /// </summary>
    private static readonly JsonSerializerOptions SerializerOptions = new()
    {
        WriteIndented = true,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Converters = { new JsonStringEnumConverter() },
    };

    /// <summary>
    /// Serializes the read-modify-write of the file within this process only.
    /// </summary>
    private readonly object fileLock = new();

    public AppSettings(IConfigurationRoot configuration, string filePath) : base(configuration)
    {
        if (string.IsNullOrWhiteSpace(filePath))
        {
            throw new ArgumentException("File path cannot be null or whitespace.", nameof(filePath));
        }

        FilePath = filePath;
    }

    public string FilePath { get; }

    /// <summary>
    /// Reads the settings file; a missing file gives the defaults of every setting.
    /// </summary>
    public static AppSettings Load(string filePath)
    {
        var configuration = new ConfigurationBuilder()
            .AddJsonFile(filePath, optional: true, reloadOnChange: false)
            .Build();

        // The full path is kept so that Save writes to the same file even if the working directory
        // changes.
        return new AppSettings(configuration, Path.GetFullPath(filePath));
    }

    public IApplicableAppSettingsPatch CreatePatch() => new AppSettingsPatch(this);

    internal void Save(string? culture, IReadOnlyDictionary<string, object> moduleSettings)
    {
        lock (fileLock)
        {
            // Starts from the file's current content so that keys this save does not touch are
            // kept. A root that is not an object, such as an array, is replaced by an empty
            // object.
            var root = File.Exists(FilePath)
                ? JsonNode.Parse(File.ReadAllText(FilePath)) as JsonObject ?? new JsonObject()
                : new JsonObject();

            // A null culture leaves the stored culture unchanged.
            if (culture is not null)
            {
                root["Culture"] = culture;
            }

            // A missing or non-object modules section is replaced by a new object.
            if (root[ModulesSectionName] is not JsonObject modules)
            {
                modules = new JsonObject();
                root[ModulesSectionName] = modules;
            }

            foreach (var (moduleName, settings) in moduleSettings)
            {
                // Serialized by runtime type so the concrete DTO's properties are written, not
                // those of object. Each module's section is replaced whole.
                modules[moduleName] = JsonSerializer.SerializeToNode(settings, settings.GetType(), SerializerOptions);
            }

            var directory = Path.GetDirectoryName(FilePath);
            // Creates the settings folder so that the first save succeeds on a fresh machine.
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            File.WriteAllText(FilePath, root.ToJsonString(SerializerOptions));
        }

        // Reloaded after the write and outside the lock, so readers and the Changed event see the
        // new values.
        configuration.Reload();
    }

    /// <summary>
    /// Collects the changes; applying writes them all at once.
    /// </summary>
    private sealed class AppSettingsPatch : IApplicableAppSettingsPatch
    {
        private readonly AppSettings appSettings;
        /// <summary>
        /// Module names compare case-insensitively, so "login" and "Login" in one patch are one
        /// entry and the later one wins.
        /// </summary>
        private readonly Dictionary<string, object> moduleSettings = new(StringComparer.OrdinalIgnoreCase);

        public AppSettingsPatch(AppSettings appSettings)
        {
            this.appSettings = appSettings;
        }

        public string? Culture { get; set; }

        public void ReplaceModuleSettings(string moduleName, object settings)
        {
            if (string.IsNullOrWhiteSpace(moduleName))
            {
                throw new ArgumentException("Module name cannot be null or whitespace.", nameof(moduleName));
            }

            moduleSettings[moduleName] = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        public void Apply()
        {
            // An empty patch never touches the file and never triggers a reload.
            if (Culture is null && moduleSettings.Count == 0)
            {
                return;
            }

            appSettings.Save(Culture, moduleSettings);
        }
    }
}
