using System.Configuration;

namespace App.Signing
{
    /// <summary>
    /// Texts of the signing, usage and licensing code. The two server addresses are read from the
    /// program's own configuration file (RawWaveHost.exe.config, appSettings).
    /// </summary>
    public static class AppStrings
    {
        /// <summary>
        /// The config file is opened again on every call. A missing key gives null rather than an
        /// exception.
        /// </summary>
        static string Setting(string key) =>
            ConfigurationManager.OpenExeConfiguration(typeof(AppStrings).Assembly.Location).AppSettings.Settings[key]?.Value;

        // Server addresses
        public static string Endpoint() => Setting("UsageServerUrl");
        /// <summary>
        /// Null when the key is absent from appSettings.
        /// </summary>
        public static string ServiceBaseUrl() => Setting("LicensingServerUrl");

        // Common
        public static string Blank() => "";
        public static string DefaultText() => "";
        public static string Tab() => "\t";
        /// <summary>
        /// LF only, not CRLF.
        /// </summary>
        public static string LineBreak() => "\n";

        // DeviceInfo: WMI classes, properties and queries
        public static string SelectProcessorId() => "SELECT * FROM Win32_Processor";
        public static string ProcessorId() => "ProcessorId";
        public static string SocketDesignation() => "SocketDesignation";
        public static string UniqueId() => "UniqueId";
        public static string IntelIncWhitespace() => "Intel Inc ";
        /// <summary>
        /// Differs from IntelIncWhitespace only by the trailing space.
        /// </summary>
        public static string IntelIncReplacement() => "Intel Inc";
        /// <summary>
        /// The value goes between this text and SelectProcessorUniqueId2, which closes the single
        /// quote.
        /// </summary>
        public static string SelectProcessorUniqueId1() => "SELECT * FROM Win32_Processor WHERE UniqueId='";
        public static string SelectProcessorUniqueId2() => "'";
        /// <summary>
        /// The value goes between this text and SelectProcessorUniqueId4, which closes the single
        /// quote.
        /// </summary>
        public static string SelectProcessorUniqueId3() => "SELECT * FROM Win32_PnPEntity WHERE ProcessorUniqueId='";
        public static string SelectProcessorUniqueId4() => "'";
        public static string UniqueIdLabel() => "UniqueId";

        // ShellSession / OutputReader: the token's console tool
        public static string ToolPath() => "tokentool";
        /// <summary>
        /// Anchored at the line start, and the prompt includes the trailing space.
        /// </summary>
        public static string PromptPattern() => @"^TOKEN> ";
        public static string InstanceKeyProperty() => "DeviceID";
        public static string SelectCommandPrefix() => "select device ";
        public static string QueryCommand() => "detail device";
        /// <summary>
        /// Group 1 is the status word compared with ExpectedMatchValue. \w+ takes letters, digits
        /// and underscores only.
        /// </summary>
        public static string MatchPattern() => @"^Status\s*:\s*(\w+)\r?\n"; // up to the line end: the text arrives a character at a time
        public static string ExpectedMatchValue() => "Healthy";
        public static string VerificationFailedMessage() => "The token device could not be verified.";
        public static string ExitCommand() => "exit";
        public static string ConfirmationCommand() => "yes";
        public static string CancelCommand() => "cancel";
        public static string TerminateCommand() => "terminate";
        /// <summary>
        /// {0} is a composite-format placeholder, so a literal brace here would need doubling.
        /// </summary>
        public static string IndexedCommandFormat() => "index {0}";
        public static string FormattedTextCommand() => "label {0}";
        public static string PauseCommand() => "pause";
        public static string ArgumentCommand() => "id";
        public static string ArgumentSeparator() => "=";
        public static string QuitCommand() => "quit";
        public static string NoMatchMessage() => "The tool's output ended without the expected text.";

        // UsageSpool
        public static string DataRootDirectory() => "Icon";
        public static string TamperEvidentDirectory() => "TamperEvident";
        public static string LicensingDirectory() => "Licensing";
        public static string Receipt() => "receipt";
        public static string Salt() => "UsageSpool";
        public static string AlreadyExists() => "already exists";
        /// <summary>
        /// Four tab-separated fields, e.g. "a\tb\tc\td". A tab inside a field would shift the
        /// columns that follow.
        /// </summary>
        public static string RecordLineFormat() => "{0}\t{1}\t{2}\t{3}";
        public static string Method() => "POST";
        public static string LicenseUsageReportsDisabledClockTamperedRevert() => "License usage reports disabled: the usage folder is gone (clock tampered?). Revert the change.";
        public static string LicenseUsageReportingDisabledTampering() => "License usage reporting disabled: tampering detected.";
        public static string LicenseUsageReportsDisabledClockTamperedRestore() => "License usage reports disabled: reports could not be sent for too long (clock tampered?). Restore the connection to the usage server.";
        public static string AccessingLicenseUsageStorageFailedDueTo() => "Accessing license usage storage failed due to: ";
        public static string ReportingUsageFailedDueTo() => "Reporting usage failed due to: ";
        public static string DidNotReceiveTheExpectedReplyFromTheServer() => "Did not receive the expected reply from the server.";

        // LicensingClient
        public static string JsonMediaType() => "application/json";
        public static string UserAgentHeaderName() => "User-Agent";
        public static string UserAgentHeaderValue() => "IconLicensingServiceClient";
        /// <summary>
        /// Basic authentication joins user and password with ":" and Base64-encodes the pair before
        /// the scheme name.
        /// </summary>
        public static string CredentialSeparator() => ":";
        public static string AuthenticationScheme() => "Basic";
        public static string CustomersRoute() => "customers";
        /// <summary>
        /// Prefixes end with "/" and segments and suffixes start with "/". Joined with ids this
        /// gives single slashes, e.g. "customers/7/products/9/licensetypes".
        /// </summary>
        public static string CustomerRoutePrefix() => "customers/";
        public static string ProductRouteSegment() => "/products/";
        public static string LicensingStatusRouteSuffix() => "/licensetypes";
        public static string LicenseTypeRouteSegment() => "/licensetypes/";
        public static string AllocatedLicensesRouteSuffix() => "/allocatedlicenses";
        public static string NewLicenseRouteSuffix() => "/licenses";
    }
}
