namespace CyroRex.Portos.Link.ExportModules.Plus.Resources
{
    internal class ViewNames
    {
        public const string PluExportView = "PluExportView";
    }
}
