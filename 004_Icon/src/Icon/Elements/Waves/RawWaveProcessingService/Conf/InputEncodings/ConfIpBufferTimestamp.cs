using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.InputEncodings {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfIpBufferTimestamp : ConfInputEncoding {
        /// <summary>
        /// Given in seconds. It defaults to 0 when the element is omitted.
        /// </summary>
        public double Timeout_Seconds { get; set; }
    }
}
