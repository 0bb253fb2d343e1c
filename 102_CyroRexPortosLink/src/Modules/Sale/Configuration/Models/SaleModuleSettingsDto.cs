/*
 * Carries sale module settings as nullable values and exposes them through ISaleModuleSettings
 * with fallbacks filled in, so an instance with every property null yields the factory defaults.
 */
namespace CyroRex.Portos.Link.Modules.Sale.Configuration.Models
{
	/// <summary>
	/// Sale module settings DTO.
	/// </summary>
	internal sealed class SaleModuleSettingsDto : ISaleModuleSettings
	{
		public const bool IsActiveFallbackValue = true;
		public const bool IsExportToCsvEnabledFallbackValue = true;
		public const bool IsExportToDbfEnabledFallbackValue = false;
		public const string DbfDirectoryPathFallbackValue = @"C:\SMSHOP\temp\EXPORT01.DBF";

		public bool? IsActive { get; set; }

		public bool? IsExportToCsvEnabled { get; set; }

		public bool? IsExportToDbfEnabled { get; set; }

		public string? DbfDirectoryPath { get; set; }

		bool ISaleModuleSettings.IsActive => this.IsActive ?? IsActiveFallbackValue;

		bool ISaleModuleSettings.IsExportToCsvEnabled => this.IsExportToCsvEnabled ?? IsExportToCsvEnabledFallbackValue;

		bool ISaleModuleSettings.IsExportToDbfEnabled => this.IsExportToDbfEnabled ?? IsExportToDbfEnabledFallbackValue;

		/// <summary>
		/// Whitespace counts as unset here, unlike the flags, which fall back only on null; a
		/// stored value of "  " gives the default path.
		/// </summary>
		string? ISaleModuleSettings.DbfDirectoryPath => string.IsNullOrWhiteSpace(this.DbfDirectoryPath)
			? DbfDirectoryPathFallbackValue
			: this.DbfDirectoryPath;
	}
}
