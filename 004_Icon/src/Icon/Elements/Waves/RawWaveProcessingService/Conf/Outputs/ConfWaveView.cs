using Icon.Elements.Waves.RawWaveProcessingService.Conf.WaveDrivers;
using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfWaveView : ConfStreamOutput<StandardWaveParameters> {
        public string LineSuffix { get; set; } = "";

        /// <summary>
        /// No header bytes. LineSuffix does not take part in the header.
        /// </summary>
        protected override byte[] FileHeader => new byte[0];
    }
}
