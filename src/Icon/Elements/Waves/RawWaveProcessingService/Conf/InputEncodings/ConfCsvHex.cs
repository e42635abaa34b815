/*
 * Turns a CsvHex entry into a decoder block: a new CsvHexDecoder is attached to the registry under
 * the given name, and its propagator is returned to sit in front of the wave driver.
 */
using System.Reflection;
using System.Threading.Tasks.Dataflow;
using App.Recording;
using Icon.Elements.Common;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.InputEncodings {
    /// <summary>
    /// Has no settings; the CsvHex element name alone selects it.
    /// </summary>
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfCsvHex : ConfInputEncoding {
        public override IPropagatorBlock<Point<FileEntry>, Point<FileEntry>> GetDecoder(SourceRegistry registry, string name) {
            var decoder = new CsvHexDecoder();
            decoder.Attach(registry, name);
            return decoder.Propagator;
        }
    }
}
