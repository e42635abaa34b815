namespace App.Strings
{
    /// <summary>
    /// Texts of the service, one accessor per text.
    /// </summary>
    internal static class StringTable
    {
        internal static string GetString0() { return "RawWaveHostJob_"; }
        internal static string GetString1() { return " ("; }
        internal static string GetString2() { return ")"; }
        internal static string GetString20() { return "Starting the web GUI server on port "; }
        /// <summary>
        /// The * host makes Kestrel listen on every interface, which the LAN URL depends on. The
        /// port is appended.
        /// </summary>
        internal static string GetString21() { return "http://*:"; }
        internal static string GetString22() { return "Web GUI server running at "; }
        internal static string GetString23() { return "/"; }
        internal static string GetString24() { return "Web GUI server could not start: "; }
        internal static string GetString25() { return "Starting the internet tunnel"; }
        internal static string GetString26() { return "Stopping the internet tunnel"; }
        internal static string GetString27() { return "Internet tunnel stopped"; }
        /// <summary>
        /// Loopback form used for the local URL. GetString29 and GetString30 build the LAN form
        /// around a found address.
        /// </summary>
        internal static string GetString28() { return "http://localhost:"; }
        internal static string GetString29() { return "http://"; }
        internal static string GetString30() { return ":"; }
        internal static string GetString31() { return "Starting the setup UI server on port "; }
        internal static string GetString32() { return "Setup UI server running on port "; }
        internal static string GetString33() { return "Setup UI server could not start: "; }
        // Request path and embedded resource roots of the web files (see the EmbeddedResource items).
        internal static string GetString34() { return "/common"; }
        /// <summary>
        /// Embedded resource names use dots for folders, so the root must match the assembly's
        /// default namespace plus the www folder path.
        /// </summary>
        internal static string GetString35() { return "RawWaveHost.www.common"; }
        internal static string GetString36() { return "RawWaveHost.www.setup"; }
        // Resource names in Properties/Resources.resx.
        internal static string GetString37() { return "AppTitle"; }
        internal static string GetString38() { return "AppTitleSuffix"; }
        internal static string GetString39() { return "ServiceDescription"; }
        internal static string GetString40() { return "AppIcon"; }
        internal static string GetString41() { return "TrialLicense"; }
        internal static string GetString42() { return "Copyright"; }
        internal static string GetString43() { return "ServiceNameBase"; }
        internal static string GetString44() { return "ServiceShownName"; }
        internal static string GetString45() { return "SplashImage"; }
        // The tunnel program, its arguments and the lines it prints.
        internal static string GetString46() { return @"url=(\S+)"; }
        /// <summary>
        /// Group 1 is the message without its quotes. A double quote inside the message ends the
        /// match early.
        /// </summary>
        internal static string GetString47() { return "err=\"([^\"]+)\""; }
        internal static string GetString48() { return "ngrok.exe"; }
        /// <summary>
        /// The leading and trailing spaces matter: parts join as "http 8080 --log stdout", plus "
        /// --authtoken " and the token when one is set.
        /// </summary>
        internal static string GetString49() { return "http "; }
        internal static string GetString50() { return " --log stdout"; }
        internal static string GetString51() { return " --authtoken "; }
        internal static string GetString52() { return "Internet tunnel error: "; }
        internal static string GetString53() { return "Internet tunnel address: "; }
        internal static string GetString59() { return "Config"; }
        internal static string GetString83() { return "\"0\""; }
        internal static string GetString92() { return "/"; }
        internal static string GetString96() { return "RawWaveHost.www.webgui"; }
        /// <summary>
        /// Loopback IPv4 address, skipped when choosing the LAN address.
        /// </summary>
        internal static string GetString97() { return "127.0.0.1"; }
        internal static string GetString98() { return "WebViewConf.json"; }
        /// <summary>
        /// Six parameters including directions. GetString100 is the same list without the two
        /// direction entries.
        /// </summary>
        internal static string GetString99() { return "{\"parameters\":[\"H4rm0_m\",\"Hmax_m\",\"Tp_s\",\"Tz_s\",\"PeakDir_deg\",\"MeanDir_deg\"]}"; }
        internal static string GetString100() { return "{\"parameters\":[\"H4rm0_m\",\"Hmax_m\",\"Tp_s\",\"Tz_s\"]}"; }
        internal static string GetString101() { return "X-Forwarded-For"; }
        internal static string GetString102() { return ""; }
        internal static string GetString103() { return "The web view configuration is empty"; }
        internal static string GetString117() { return "No wave driver is configured for source "; }
    }
}
