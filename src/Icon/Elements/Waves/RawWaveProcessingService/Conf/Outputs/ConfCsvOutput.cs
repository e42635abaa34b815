/*
 * CSV output for wave parameters: FieldFormatter turns each point into the bytes written, and the
 * file header is LinePrefix encoded as UTF-8.
 */
using Hosting;
using Icon.Elements.Common;
using System.Threading.Tasks.Dataflow;
using System.Reflection;
using System.Text;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfCsvOutput : ConfStreamOutput<StandardWaveParameters> {
        /// <summary>
        /// Empty by default, which gives an empty header.
        /// </summary>
        public string LinePrefix { get; set; } = "";

        protected override byte[] FileHeader => Encoding.UTF8.GetBytes(LinePrefix);

        protected override IPropagatorBlock<Point<StandardWaveParameters>, Point<App.Recording.FileEntry>> CreateSerializer(IResolver ctx) => new Pipeline.FieldFormatter(ctx.Name).GetBlock();
    }
}
