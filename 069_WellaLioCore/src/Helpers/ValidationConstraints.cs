namespace WellaLio.Core.Helpers
{
    /// <summary>Represents the validation constraints the validation helpers check against.</summary>
    public static class ValidationConstraints
    {
        public static class Regex
        {
            /// <summary>Base64 text: groups of four characters, the last one padded with '='.</summary>
            public const string BASE64 = @"^(?:[A-Za-z0-9+/]{4})*(?:[A-Za-z0-9+/]{2}==|[A-Za-z0-9+/]{3}=)?$";
        }
    }
}
