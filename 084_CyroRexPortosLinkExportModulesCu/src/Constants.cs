namespace CyroRex.Portos.Link.ExportModules.Customers
{
    internal static class Constants
    {
        /// <summary>
        /// Names of the buttons in notifications and snackbars.
        /// </summary>
        internal static class ActionNames
        {
            public const string Confirm = "Potvrdiť";
            public const string Open = "OTVORIŤ";
        }
    }
}
