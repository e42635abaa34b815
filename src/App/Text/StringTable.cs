namespace App.Text
{
    /// <summary>
    /// Texts of the host program (001), one accessor per text.
    /// </summary>
    internal static class StringTable
    {
        internal static string GetString0() { return " - "; }
        internal static string GetString1() { return "file:"; }
        /// <summary>
        /// Must equal the event names in GetString33's script, because the script posts the event
        /// type as Key.
        /// </summary>
        internal static string GetString2() { return "contextmenu"; }
        internal static string GetString3() { return "click"; }
        internal static string GetString4() { return "Show trace window"; }
        internal static string GetString5() { return "Open developer tools"; }
        internal static string GetString6() { return "BrowserForm"; }
        internal static string GetString7() { return "Consolas"; }
        internal static string GetString8() { return "Form_Debug_textBox_debugTextbox"; }
        internal static string GetString9() { return "TraceLogForm"; }
        internal static string GetString10() { return "Trace"; }
        internal static string GetString11() { return ""; }
        internal static string GetString12() { return "_"; }
        internal static string GetString13() { return "OnStart"; }
        internal static string GetString14() { return "No web GUI is running: opening the setup UI"; }
        internal static string GetString15() { return "http://localhost:"; }
        internal static string GetString16() { return "Opening the web GUI"; }
        internal static string GetString17() { return "OnStop"; }
        /// <summary>
        /// Pieces of a command line: " -f \"" + path + "\" -n " + id + " -p " + value. The quotes
        /// keep a path with spaces as one argument.
        /// </summary>
        internal static string GetString18() { return "A service ID (-n) is needed when a configuration file (-f) is given"; }
        internal static string GetString19() { return " -f \""; }
        internal static string GetString20() { return "\" -n "; }
        internal static string GetString21() { return " -p "; }
        /// <summary>
        /// {0} is a composite-format placeholder.
        /// </summary>
        internal static string GetString22() { return "/assemblypath={0}"; }
        internal static string GetString23() { return "Service started"; }
        internal static string GetString24() { return "Service stopping"; }
        internal static string GetString25() { return "Service stopped"; }
        internal static string GetString26() { return "RawWaveService"; }
        internal static string GetString27() { return " - "; }
        internal static string GetString28() { return "Version "; }
        internal static string GetString29() { return "statusLabel"; }
        internal static string GetString30() { return "versionLabel"; }
        internal static string GetString31() { return "Version"; }
        internal static string GetString32() { return "SplashForm"; }

        /// <summary>
        /// Injected into every page: a right click posts the contextmenu key and a left click the
        /// click key, each with the mouse's screen position, as { Key, Value: { X, Y } }.
        /// </summary>
        internal static string GetString33()
        {
            // preventDefault suppresses the page's own context menu on right click only. screenX
            // and screenY are screen coordinates, not page coordinates.
            return "['contextmenu', 'click'].forEach(function (type) {"
                + " document.addEventListener(type, function (e) {"
                + " if (type === 'contextmenu') { e.preventDefault(); }"
                + " window.chrome.webview.postMessage({ Key: type, Value: { X: e.screenX, Y: e.screenY } });"
                + " }); });";
        }
    }
}
