/*
 * Writes wave parameters as NMEA sentences built by SentenceBlock from the point source's name and
 * the configured SensorId.
 */
using Hosting;
using Icon.Elements.Common;
using System.Threading.Tasks.Dataflow;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.WaveDrivers;
using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfYXXDRNmea : ConfStreamOutput<StandardWaveParameters> {
        public string SensorId { get; set; } = null!;
        /// <summary>
        /// Empty header: nothing is written before the first sentence.
        /// </summary>
        protected override byte[] FileHeader => new byte[0];

        protected override IPropagatorBlock<Point<StandardWaveParameters>, Point<App.Recording.FileEntry>> CreateSerializer(IResolver ctx) => new Pipeline.SentenceBlock(ctx.Name, SensorId).GetBlock();
    }
}
