/*
 * Defines the status snapshot of the whole system, which Newtonsoft.Json can serialize.
 * SystemStatus holds ProcessingModuleStatus entries, and each of those holds SourceStatus entries
 * with their parameters; WaveSourcePipeline creates one SourceStatus per source. Two read-only
 * properties compute their values when read, so the serialized output shows the values at that
 * moment.
 */
using Hosting;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Icon.Elements.Common;
using Newtonsoft.Json;
using Icon.Elements.Waves.RawWaveProcessingService;

namespace Icon.Elements.Waves.RawWaveProcessingService
{
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class SystemStatus
    {
        public string SystemKey { get; set; }
        public bool AllowConfLicenseWrite { get; set; }
        public Polarity LicenseFileStatus { get; set; }
        public bool TrialLicense { get; set; }
        public Stage ConfFileStatus { get; set; }
        public string ConfFileXml { get; set; }
        public List<string> SerialPortNames { get; set; }
        public string ProgramDir { get; set; }
        public string LocalWebViewServerUrl { get; set; }
        public string LanWebViewServerUrl { get; set; }
        public Priority InternetWebViewServerStatus { get; set; }
        public string InternetWebViewServerUrl { get; set; }
        public List<ProcessingModuleStatus> ProcessingModules { get; set; }
        /// <summary>
        /// A delegate can't be turned into JSON, so only its result appears, through TrialWarning.
        /// </summary>
        [JsonIgnore]
        public Func<string> TrialWarningGetter { get; set; }
        /// <summary>
        /// Returns null when no getter is set. Otherwise it calls the getter on every read, so each
        /// serialization gets a fresh warning.
        /// </summary>
        public string TrialWarning
        {
            get
            {
                if (this.TrialWarningGetter == null)
                {
                    return null;
                }
                return this.TrialWarningGetter();
            }
        }
        public string SetupUiUrl { get; set; }
        /// <summary>
        /// Windows hosts get the local URL and other platforms the LAN URL. The choice is made on
        /// each read and isn't stored, and it is null when the chosen URL is unset.
        /// </summary>
        public string WebViewUiUrl
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    return this.LocalWebViewServerUrl;
                }
                else
                {
                    return this.LanWebViewServerUrl;
                }
            }
        }
    }

    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ProcessingModuleStatus
    {
        public string ModuleId { get; set; }
        public List<SourceStatus> Sources { get; set; }
    }

    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class SourceStatus
    {
        public string SourceId { get; set; }
        public List<StatusParameter> Parameters { get; set; }
    }
}
