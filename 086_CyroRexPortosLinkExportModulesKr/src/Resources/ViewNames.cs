namespace CyroRex.Portos.Link.ExportModules.KrosOmega.Resources
{
    /// <summary>
    /// Definuje zoznam názvov pohľadov (Views) nachádzajúcich sa v tomto projekte.
    /// </summary>
    internal class ViewNames
    {
        /// <summary>
        /// View name for region navigation; it matches the name of the view type.
        /// </summary>
        public const string KrosOmegaExportView = nameof(KrosOmegaExportView);
    }
}
