/*
 * Builds the decoder for IpBufferTimestamp entries, and for TS09 entries, which inherit this
 * method unchanged. The configured timeout is copied into an
 * IpBufferTimestampBinaryDriverConfiguration, a decoder is built from it and attached under the
 * given name, and its propagator is returned.
 */
using System.Reflection;
using System.Threading.Tasks.Dataflow;
using App.Recording;
using Icon.Elements.Common;
using Icon.Elements.Common.Drivers;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.InputEncodings {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfIpBufferTimestamp : ConfInputEncoding {
        /// <summary>
        /// Given in seconds. It defaults to 0 when the element is omitted.
        /// </summary>
        public double Timeout_Seconds { get; set; }

        public override IPropagatorBlock<Point<FileEntry>, Point<FileEntry>> GetDecoder(SourceRegistry registry, string name) {
            var decoder = new IpBufferTimestampDecoder(new IpBufferTimestampBinaryDriverConfiguration { Timeout_Seconds = Timeout_Seconds });
            decoder.Attach(registry, name);
            return decoder.Propagator;
        }
    }
}
