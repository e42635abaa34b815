/*
 * Builds the decoder for TS18 entries. The configured timeout goes into a
 * TS18BinaryDriverConfiguration, from which a TextTimestampDecoder is built and attached under the
 * given name. This class is not derived from ConfIpBufferTimestamp, so its decoder type differs
 * from TS09's.
 */
using System.Reflection;
using System.Threading.Tasks.Dataflow;
using App.Recording;
using Icon.Elements.Common;
using Icon.Elements.Common.Drivers;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.InputEncodings {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfTS18 : ConfInputEncoding {
        /// <summary>
        /// Declared here rather than inherited. It defaults to 0 seconds when omitted.
        /// </summary>
        public double Timeout_Seconds { get; set; }

        public override IPropagatorBlock<Point<FileEntry>, Point<FileEntry>> GetDecoder(SourceRegistry registry, string name) {
            var decoder = new TextTimestampDecoder(new TS18BinaryDriverConfiguration { Timeout_Seconds = Timeout_Seconds });
            decoder.Attach(registry, name);
            return decoder.Propagator;
        }
    }
}
