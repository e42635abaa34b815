using System.Reflection;
using System.Threading.Tasks.Dataflow;
using App.Recording;
using Icon.Elements.Common;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.InputEncodings {
    /// <summary>
    /// Base for entries in InputEncoding; the element name selects the subclass.
    /// </summary>
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public abstract class ConfInputEncoding {
        /// <summary>
        /// The decoder put in front of the wave driver, its counters registered under name; null
        /// means the entries go on as they arrive.
        /// </summary>
        public abstract IPropagatorBlock<Point<FileEntry>, Point<FileEntry>> GetDecoder(SourceRegistry registry, string name);
    }
}
