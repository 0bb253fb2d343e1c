namespace WellaLio.API
{
    internal static class Constants
    {
        public const string Title = "garleLia";

        public static ProductId PPEKK => WellaLio.Constants.PPEKK;

        public const string DefaultHostUrls = "http://*:3010";

        public const string ContentTypeApplicationJson = "application/json";

        public const bool IsReleaseMode =
#if RELEASE
            true;
#else
            false;
#endif

        internal static class Logging
        {
            public const string DefaultConfiguration =
            "{\r\n " +
                "               \"Logging\": {\r\n " +
                "                   \"LogLevel\": {\r\n " +
                "                       \"Default\": \"Debug\",\r\n " +
                "                       \"Microsoft\": \"Information\",\r\n " +
                "                       \"Microsoft.AspNetCore\": \"Warning\",\r\n " +
                "                       \"Microsoft.EntityFrameworkCore\": \"Warning\",\r\n " +
                "                       \"WellaLio.API.Authentication.Basic\": \"Information\",\r\n " +
                "                       \"System\": \"Information\"\r\n " +
                "                   }\r\n " +
                "               }\r\n " +
                "           }";

            public const string DefaultLogLevelKey = "Default";

            public const string MessageTemplate = "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj} <s:{SourceContext}> <cid:{CorrelationId}> <tid:{ThreadId}>{NewLine}{Exception}";
        }

    }
}
