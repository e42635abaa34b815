/*
 * Configures a WaveView output. A SentenceBuilder made from the source name and LineSuffix turns
 * each wave parameter set into bytes, and ConfStreamOutput passes those bytes to the chosen
 * driver.
 */
using Hosting;
using Icon.Elements.Common;
using System.Threading.Tasks.Dataflow;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.WaveDrivers;
using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfWaveView : ConfStreamOutput<StandardWaveParameters> {
        /// <summary>
        /// Defaults to an empty string, not null.
        /// </summary>
        public string LineSuffix { get; set; } = "";

        /// <summary>
        /// No header bytes. LineSuffix does not take part in the header.
        /// </summary>
        protected override byte[] FileHeader => new byte[0];

        protected override IPropagatorBlock<Point<StandardWaveParameters>, Point<App.Recording.FileEntry>> CreateSerializer(IResolver ctx) => new Pipeline.SentenceBuilder(ctx.Name, LineSuffix).GetBlock();
    }
}
