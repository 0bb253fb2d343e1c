// Stand-in for the unserved source generator ThisAssembly.Strings, whose resource file is missing.
// It holds the strings that 027's licence verification reads: log message templates, written from their
// callers' arguments, and the licence service address, which a setting points at this machine.
using System;

public static partial class ThisAssembly
{
    public static class Strings
    {
        /// <summary>The licence service address: the environment variable WELLALIO_LICENSE_API_URL, else a local port.</summary>
        public static string LicenseApiServiceUrl =>
            Environment.GetEnvironmentVariable("WELLALIO_LICENSE_API_URL") is { Length: > 0 } url ? url : "http://localhost:5081/";

        public static string NewLine => Environment.NewLine;

        public static string LicenseSynchronizationStarted =>
            "Licence synchronization started for {VendorName} {ProductName} {ProductVersion}, serial number {SerialNumber}.";

        public static string LicenseSynchronizationError => "Licence synchronization failed.";

        public static string SynchronizationTimerElapsed => "Licence synchronization timer elapsed.";

        public static string SynchronizationTimerElapsedError => "Licence synchronization after the timer elapsed failed.";

        public static string RemoteCertificateRevokationErrors =>
            "The revocation status of the licence server certificate could not be checked.";

        public static string SslPolicyErrors => "Licence server certificate policy errors: {SslPolicyErrors}.";

        public static string RemoteCertificateChainInvalid =>
            "Licence server certificate chain element {Subject} issued by {Issuer} (thumbprint {Thumbprint}) is invalid: {ChainStatus}";
    }
}
