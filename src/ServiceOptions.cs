/*
 * Declares the command-line switches that the CommandLine parser fills in; Program reads them to
 * choose between installing, uninstalling, console mode and running as a service.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CommandLine;

namespace RawWaveHost
{
    public class ServiceOptions
    {
        [Option('i', "InstallService", Required = false, HelpText = "Install a Windows service")]
        public Boolean Install { get; set; }

        [Option('u', "UninstallService", Required = false, HelpText = "Uninstall a Windows service")]
        public Boolean Uninstall { get; set; }

        /// <summary>
        /// Also appended to the service name and the display name.
        /// </summary>
        [Option('n', "ServiceId", Required = false,
            HelpText = "If (un)installing a Windows service and specifying an XML configuration file path then it is essential to set a service ID to differentiate this instance from others")]
        public String ServiceId { get; set; }

        [Option('c', "Console", Required = false, HelpText = "Run in console mode instead of as a Windows service")]
        public Boolean ConsoleMode { get; set; }

        /// <summary>
        /// Used only in console mode.
        /// </summary>
        [Option('g', "LogFile", Required = false, HelpText = "Path to debug log file")]
        public String LogFile { get; set; }

        [Option('f', "ConfFilePath", Required = false, HelpText = "XML configuration file path")]
        public String ConfigFilePath { get; set; }

        /// <summary>
        /// The default applies only when the parser builds the options; the port ends the fallback
        /// GUI address and is appended to an installed service's command line.
        /// </summary>
        [Option('p', "SetupUiPortNumber", Required = false, HelpText = "Setup UI HTTP port number",
            Default = 32886)]
        public int SetupUiPort { get; set; }

        [Option('l', "Language", Required = false, 
            HelpText = "The ISO 639 language tag (eg en-GB, zh-CN) to use for the local displays. If not specified thrn WVC will use the system default language.")]
        public String Language { get; set; }
    }
}
