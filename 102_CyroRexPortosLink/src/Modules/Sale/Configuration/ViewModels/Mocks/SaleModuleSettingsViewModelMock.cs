/*
 * Gives the designer fixed sample values for the sale settings view; nothing changes them, and
 * ChangeDbfDirectoryPathCommand has no initializer, so it stays null.
 */
namespace CyroRex.Portos.Link.Modules.Sale.Configuration.ViewModels.Mocks
{
	using System.Windows.Input;

	/// <summary>
	/// Designer mock.
	/// </summary>
	internal sealed class SaleModuleSettingsViewModelMock : ISaleModuleSettingsViewModel
	{
		public bool IsModuleActive { get; set; } = true;

		public bool IsExportToCsvEnabled { get; set; } = true;

		public bool IsExportToDbfEnabled { get; set; } = true;

		public string DbfDirectoryPath { get; set; } = @"C:\SMSHOP\temp\EXPORT01.DBF";

		public ICommand ChangeDbfDirectoryPathCommand { get; }
	}
}
