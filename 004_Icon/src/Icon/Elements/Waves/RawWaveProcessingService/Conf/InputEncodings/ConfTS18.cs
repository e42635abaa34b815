using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.InputEncodings {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfTS18 : ConfInputEncoding {
        /// <summary>
        /// Declared here rather than inherited. It defaults to 0 seconds when omitted.
        /// </summary>
        public double Timeout_Seconds { get; set; }
    }
}
