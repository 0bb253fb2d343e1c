/*
 * Reads and writes the application settings as one YAML document at a fixed file path. Load parses
 * the file into a YamlAppSettingsDto and hands it, with a value deserializer sharing this
 * instance's YAML deserializer, to YamlAppSettings.Create. It passes itself along so the result
 * can save back here. Save turns any IAppSettings into a DTO and overwrites the file.
 * CreateDefault builds the same kind of result from an in-memory DTO without touching disk,
 * leaving the first write to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;

using YamlDotNet.Core;
using YamlDotNet.Core.Events;
using YamlDotNet.Serialization;

using CyroRex.Portos.Link.Infrastructure;
using CyroRex.Portos.Link.Modules.Configuration.Models;

namespace CyroRex.Portos.Link.Modules.Configuration.Providers
{
    /// <summary>
    /// Manages an <see cref="IAppSettings" /> YAML based configuration.
    /// </summary>
    /// <seealso cref="IAppSettingsProvider" />
    internal sealed class YamlAppSettingsProvider : IAppSettingsProvider
    {
        private readonly string configFilePath;
        /// <summary>
        /// Serializes Load and Save of this instance, so a save never interleaves with a read of
        /// the same file; other provider instances for the same path are not covered.
        /// </summary>
        private readonly object rwLock = new object();
        private readonly Serializer serializer = new Serializer();
        /// <summary>
        /// Keys in the file with no matching DTO property are skipped rather than failing the load;
        /// the same instance also backs the typed conversions of every settings object built here.
        /// </summary>
        private readonly Deserializer deserializer = new Deserializer(ignoreUnmatched: true);

        /// <summary>
        /// Initializes a new instance of the <see cref="YamlAppSettingsProvider"/> class.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <exception cref="ArgumentException">Invalid configuration file path. - path</exception>
        public YamlAppSettingsProvider(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentException("Invalid configuration file path.", nameof(filePath));

            configFilePath = filePath;
        }

        /// <summary>
        /// Loads the instance of <see cref="YamlAppSettings"/> from the YAML file.
        /// </summary>
        /// <returns></returns>
        public YamlAppSettings Load()
        {
            lock (rwLock)
            {
                // A missing file or directory throws FileNotFoundException or
                // DirectoryNotFoundException here, which the module initializer turns into a
                // default configuration.
                using (var reader = new StringReader(File.ReadAllText(configFilePath)))
                {
                    var parser = new Parser(reader);
                    parser.Allow<DocumentEnd>();

                    var valueDeserializer = new YamlSettingsValueDeserializer(deserializer);
                    // Module sections come back as dictionaries of untyped values; typing happens
                    // later, on each read, in the value deserializer.
                    var dto = deserializer.Deserialize<YamlAppSettingsDto>(parser);
                    return YamlAppSettings.Create(this, valueDeserializer, dto);
                }
            }
        }

        IAppSettings IAppSettingsProvider.Load() => Load();

        /// <summary>
        /// Saves the specified <see cref="IAppSettings" />.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <exception cref="InvalidOperationException">Thrown if failed to update settings.</exception>
        public void Save(IAppSettings settings)
        {
            try
            {
                lock (rwLock)
                {
                    // A bare file name has no directory part, so nothing is created and the file
                    // is written relative to the working directory.
                    var directoryPath = Path.GetDirectoryName(configFilePath);
                    if (!string.IsNullOrEmpty(directoryPath))
                        Directory.CreateDirectory(directoryPath);

                    // StreamWriter truncates an existing file, so each save rewrites the whole
                    // configuration with all its sections.
                    using (var writer = new System.IO.StreamWriter(configFilePath))
                    {
                        var dto = YamlAppSettingsDto.Create(settings);
                        serializer.Serialize(writer, dto);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether in directory creation, serialization or file access,
                // reaches callers as InvalidOperationException with the original as its inner
                // exception and its message appended.
                throw new InvalidOperationException("Nastala chyba pri aktualizovaní konfiguračného súboru: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Creates new <see cref="YamlAppSettings"/> with default values.
        /// </summary>
        /// <returns></returns>
        public IAppSettings CreateDefault()
        {
            // Culture matches the fallback that YamlAppSettings.Create applies when a file leaves
            // it empty.
            var dto = new YamlAppSettingsDto
            {
                ApiUrl = "http://localhost:3000",
                Culture = "sk-SK",
                DeviceName = "mPOS Link"
            };

            var valueDeserializer = new YamlSettingsValueDeserializer(deserializer);

            // Six module sections are seeded; their values stay plain CLR objects until a save and
            // reload turns them into parsed YAML values.
            dto.Modules.Add("SMSHOP", new Dictionary<string, object>()
            {
                { "Active", true },
                { "SaleExportFilePath", @"C:\SMSHOP\temp\EXPORT01.DBF" },
            });

            dto.Modules.Add("Plus", new Dictionary<string, object>()
            {
                { "Active", true },
                { "DataDirectoryPath", @"C:\SMSHOP\data\" },
                { "XlsArticleCategoriesSheetName", "TovaroveSkupiny" },
                { "XlsPlusSheetName", "Tovary" },
                { "XlsPrintersSheetName", "Tlaciarne" },
                { "XlsReceiptsSheetName", "Receptury" },
                { "XlsCompaniesSheetName", "Partneri" },
                { "XlsStocksSheetName", "Sklady" },

                { "PluImportNameFormat", "{1}" },
                { "PluImportDescriptionFormat", "" },

                { "EnableExportToExcel", true },
                { "EnableExportToDBF", false },
                { "EnableExportToCSV", true },

                { "EnableImportFromExcel", true },
                { "EnableImportFromDBF", true },
                { "EnableImportFromCSV", true },

                { "EnableDeleteAll", true },
            });

            dto.Modules.Add("Customers", new Dictionary<string, object>()
            {
                { "Active", true },
                { "DataDirectoryPath", @"C:\SMSHOP\data\" },

                { "EnableExportToExcel", true },
                { "EnableExportToDBF", false },

                { "EnableImportFromExcel", true },
                { "EnableImportFromDBF", true },

                { "EnableDeleteAll", true },
            });

            // LastSyncDate is present with a null value, so IsSet reports the key as set even
            // though it holds nothing.
            dto.Modules.Add("KrosOmega", new Dictionary<string, object>
            {
                { "Active", false },
                { "LocalStockName", "S01" },
                { "KrosStockName", "TEST" },
                { "KrosStockCode", "S15" },
                { "DatabaseConnectionString", "" },
                { "ExportFilePath", @"C:\EXPORT\export.txt" },
                { "HigherVATRateCategory", 2 },
                { "LowerVATRateCategory", 1 },
                { "ZeroVATRateCategory", 3 },
                { "SyncTresholdInDays", 14 },
                { "LastSyncDate", null },
            });

            // Anonymous objects serialize to YAML mappings with Name and ArticleCategories keys, the
            // names of the readers' AnalyticalGroup; readers get them back through a typed GetAs call.
            dto.Modules.Add("AnalyticalStats", new Dictionary<string, object>
            {
                { "Active", false },
                { "AnalyticalGroups", new[]
                    {
                        new { Name = "Kuchyňa", ArticleCategories = new[] { "JED", "POL", "MAS" } },
                        new { Name = "Čašníci", ArticleCategories = new[] { "NEA", "ALK", "PIV" } }
                    }
                },
            });

            dto.Modules.Add("SaleStats", new Dictionary<string, object>
            {
                { "Active", true },
                { "AnalyticalGroups", new[]
                    {
                        new { Name = "Kuchyňa", ArticleCategories = new[] { "JED", "POL", "MAS" } },
                        new { Name = "Čašníci", ArticleCategories = new[] { "NEA", "ALK", "PIV" } }
                    }
                },
            });

            // Each section wraps the DTO's own dictionary, so Set on a default section writes
            // straight into it.
            var settings = YamlAppSettings.Create(this, valueDeserializer, dto);

            return settings;
        }
    }
}
